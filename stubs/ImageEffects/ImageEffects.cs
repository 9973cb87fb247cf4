// Stand-in for the camera post-effects (Unity Standard Assets BlurOptimized, Amplify Color): plain settings, nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
		public float blurSize;
	}
}

public class AmplifyColorBase : MonoBehaviour
{
	public Texture LutTexture;
}

public sealed class AmplifyColorEffect : AmplifyColorBase
{
}
