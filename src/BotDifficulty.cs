using UnityEngine;

/// <summary>
/// Bots grow with the player: 0.5 plus 0.1 per player level, at most 1 (full strength from level 5).
/// </summary>
public static class BotDifficulty
{
	public static float Health
	{
		get { return Factor; }
	}

	public static float Damage
	{
		get { return Factor; }
	}

	static float Factor
	{
		get { return Mathf.Min(1f, 0.5f + 0.1f * StaticData.PlayerParams.Level); }
	}
}
