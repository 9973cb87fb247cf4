using UnityEngine;

/// <summary>
/// The scenes and prefabs of the game, built in code as the editor's files would hold them.
/// </summary>
public static class Scenes
{
	static bool _registered;

	public static void Register()
	{
		if (_registered)
			return;
		_registered = true;
		Prefabs.Register();
		Host.Scene("Hangar", HangarScene.Load);
		Host.Scene("Duel", delegate { BattleScene.Load(false); });
		Host.Scene("Polygon", delegate { BattleScene.Load(true); });
	}
}
