using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Dordevel;

/// <summary>
/// The player's saved progress, kept in the prefs under plain keys: lists as "0,4,5", technology
/// levels per tank as "0,0,0|1,0,0", the delivery as "techId,ticks,tankId", delivered upgrades as
/// "techId:tankId,techId:tankId". Missing keys give a fresh save.
/// </summary>
public static class StaticData
{
	/// <summary>
	/// The starting loadout: the tank-0 skin, the machine gun, the main gun and the EMS cards.
	/// </summary>
	static readonly int[] _defaultCards = { 0, 4, 5, 7 };

	public static PlayerParams PlayerParams;
	public static List<int> BoughtTanks;
	public static int CurrentMission;
	/// <summary>
	/// Installed levels: Technologies[tankId][technologyId].
	/// </summary>
	public static int[][] Technologies;
	/// <summary>
	/// Delivered upgrades waiting to be installed, as (technology id, tank id).
	/// </summary>
	public static List<ValuePair<int, int>> TechnologiesDelivered;
	/// <summary>
	/// The running delivery as (technology id, start ticks, tank id), null when none.
	/// </summary>
	public static ValueTriple<int, long, int> TechnologyDelivery { get; set; }

	public static void Load()
	{
		PlayerParams = new PlayerParams();
		PlayerParams.Name = SavePrefs.GetString("PlayerName", "Player");
		PlayerParams.TankID = SavePrefs.GetInt("TankID", 0);
		PlayerParams.Level = SavePrefs.GetInt("Level", 1);
		PlayerParams.EquipedCards = SavePrefs.HasKey("EquipedCards") ? ParseList(SavePrefs.GetString("EquipedCards"), ',') : new List<int>(_defaultCards);
		BoughtTanks = SavePrefs.HasKey("BoughtTanks") ? ParseList(SavePrefs.GetString("BoughtTanks"), ',') : new List<int> { 0 };
		CurrentMission = SavePrefs.GetInt("CurrentMission", 0);

		var tanks = SavePrefs.GetString("Technologies").Split('|');
		Technologies = new int[TankParamsList.Instant.TankParams.Length][];
		for (int t = 0; t < Technologies.Length; t++)
		{
			Technologies[t] = new int[TechnologiesList.Instance.Technologies.Length];
			var levels = t < tanks.Length ? ParseList(tanks[t], ',') : new List<int>();
			for (int i = 0; i < levels.Count && i < Technologies[t].Length; i++)
				Technologies[t][i] = levels[i];
		}

		TechnologyDelivery = null;
		var delivery = SavePrefs.GetString("TechnologyDelivery").Split(',');
		if (delivery.Length == 3)
		{
			TechnologyDelivery = new ValueTriple<int, long, int>(int.Parse(delivery[0], CultureInfo.InvariantCulture),
				long.Parse(delivery[1], CultureInfo.InvariantCulture), int.Parse(delivery[2], CultureInfo.InvariantCulture));
		}

		TechnologiesDelivered = new List<ValuePair<int, int>>();
		var delivered = SavePrefs.GetString("TechnologiesDelivered").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < delivered.Length; i++)
		{
			var pair = ParseList(delivered[i], ':');
			TechnologiesDelivered.Add(new ValuePair<int, int>(pair[0], pair[1]));
		}
	}

	/// <summary>
	/// Writes every key and then the prefs file.
	/// </summary>
	public static void Save()
	{
		SavePrefs.SetString("PlayerName", PlayerParams.Name);
		SavePrefs.SetInt("TankID", PlayerParams.TankID);
		SavePrefs.SetInt("Level", PlayerParams.Level);
		SavePrefs.SetString("EquipedCards", string.Join(",", PlayerParams.EquipedCards));
		SavePrefs.SetString("BoughtTanks", string.Join(",", BoughtTanks));
		SavePrefs.SetInt("CurrentMission", CurrentMission);

		var technologies = new string[Technologies.Length];
		for (int t = 0; t < Technologies.Length; t++)
			technologies[t] = string.Join(",", Technologies[t]);
		SavePrefs.SetString("Technologies", string.Join("|", technologies));

		var delivered = new StringBuilder();
		for (int i = 0; i < TechnologiesDelivered.Count; i++)
		{
			if (i > 0)
				delivered.Append(',');
			delivered.Append(TechnologiesDelivered[i].Key).Append(':').Append(TechnologiesDelivered[i].Value);
		}
		SavePrefs.SetString("TechnologiesDelivered", delivered.ToString());

		SavePrefs.SetString("TechnologyDelivery", TechnologyDelivery == null ? "" :
			TechnologyDelivery.Key + "," + TechnologyDelivery.Value.ToString(CultureInfo.InvariantCulture) + "," + TechnologyDelivery.SecondValue, true);
	}

	static List<int> ParseList(string text, char separator)
	{
		var result = new List<int>();
		var items = text.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < items.Length; i++)
			result.Add(int.Parse(items[i].Trim(), CultureInfo.InvariantCulture));
		return result;
	}
}
