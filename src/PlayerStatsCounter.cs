using Dordevel;

/// <summary>
/// Lifetime counters, kept in the prefs as "Stat_&lt;type&gt;".
/// </summary>
public static class PlayerStatsCounter
{
	public enum StatType
	{
		CollectHealth, CollectCoin, CollectDiamond, CollectFuel, DeathMatchStart
	}

	public static void AddStat(StatType type)
	{
		SavePrefs.SetInt("Stat_" + type, GetStat(type) + 1);
	}

	public static int GetStat(StatType type)
	{
		return SavePrefs.GetInt("Stat_" + type);
	}
}
