using Dordevel;
using UnityEngine;

/// <summary>
/// Achievement progress, kept in the prefs as "Achivment_&lt;type&gt;".
/// </summary>
public static class AchivmentsManager
{
	public class Achivment
	{
		public enum AchivmentType
		{
			BuyTank, Upgrades
		}
	}

	/// <summary>
	/// Stores the current progress of that type: tanks owned, or technology levels installed on all
	/// tanks; logs it when it grew.
	/// </summary>
	public static void RefreshAchivment(Achivment.AchivmentType type)
	{
		int progress = 0;
		if (type == Achivment.AchivmentType.BuyTank)
		{
			progress = StaticData.BoughtTanks.Count;
		}
		else
		{
			for (int t = 0; t < StaticData.Technologies.Length; t++)
			{
				for (int i = 0; i < StaticData.Technologies[t].Length; i++)
					progress += StaticData.Technologies[t][i];
			}
		}

		var key = "Achivment_" + type;
		if (progress > SavePrefs.GetInt(key))
			Debug.Log("Achivment " + type + ": " + progress);
		SavePrefs.SetInt(key, progress);
	}

	public static void UpgradesChanged()
	{
		RefreshAchivment(Achivment.AchivmentType.Upgrades);
	}
}
