using Dordevel.UI;
using UnityEngine;

/// <summary>
/// Sets the game going in every scene, before any other script of the scene runs: the weapon table,
/// the player's save, the synchronized clock and the shared camera and pools; then the scene's screens
/// start hidden.
/// </summary>
public class GameStart : MonoBehaviour
{
	public AbstractScreen[] Screens = new AbstractScreen[0];

	void Awake()
	{
		// The persistent root is built once a run, so while it is missing this is a launch and the save
		// is read.
		if (StaticController.LoadLevel == null)
			StaticData.Load();
		WeaponList.Init();
		SynchronizedTime.Init();
		StaticController.Load();
		for (int i = 0; i < Screens.Length; i++)
			Screens[i].Init();
	}

	/// <summary>
	/// What is not saved at once, such as the equipped tank, is saved when the game quits.
	/// </summary>
	void OnApplicationQuit()
	{
		StaticData.Save();
	}
}
