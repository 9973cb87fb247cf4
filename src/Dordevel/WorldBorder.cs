using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// A map boundary trigger (layer 18).
	/// </summary>
	public class WorldBorder : MonoBehaviour
	{
		public enum BorderType
		{
			Death, Return, Leave
		}

		public BorderType Type;
		public Vector3 ReturnPoint;
	}
}
