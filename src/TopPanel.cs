using UnityEngine;

/// <summary>
/// The top bar of the battle HUD.
/// </summary>
public class TopPanel : MonoBehaviour
{
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
