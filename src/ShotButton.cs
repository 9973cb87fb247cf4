using UnityEngine.UI;

/// <summary>
/// The fire button; a locked button ignores clicks.
/// </summary>
public class ShotButton : Button
{
	public bool Interactable
	{
		get { return interactable; }
		set { interactable = value; }
	}
}
