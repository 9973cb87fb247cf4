namespace Dordevel
{
	/// <summary>
	/// The hangar lesson between the polygon's first lesson and its sniper lesson: it leads the player
	/// to upgrade the tower. Progress is the saved "HungarTutorial" value that PolygonTutorial also uses.
	/// </summary>
	public static class HungarTutorial
	{
		public enum TutorialState
		{
			TechnoWindow
		}

		const string KEY = "HungarTutorial";

		/// <summary>
		/// The lesson has one state: the technology window.
		/// </summary>
		public static TutorialState State;

		/// <summary>
		/// True while progress is 1 to 5; once a tower upgrade is bought, saves 6 (the sniper lesson is next).
		/// </summary>
		public static bool isActive
		{
			get
			{
				int progress = SavePrefs.GetInt(KEY);
				if (progress >= 1 && progress <= 5 && TowerUpgraded())
				{
					progress = 6;
					SavePrefs.SetInt(KEY, progress, true);
				}
				return progress >= 1 && progress <= 5;
			}
		}

		/// <summary>
		/// The current tank has a tower level, or a tower upgrade on its way or waiting to be installed.
		/// </summary>
		static bool TowerUpgraded()
		{
			int tankId = StaticData.PlayerParams.TankID;
			var technologies = TechnologiesList.Instance.Technologies;
			for (int i = 0; i < technologies.Length; i++)
			{
				if (technologies[i].TechnoType != Technology.Type.Tower)
				{
					continue;
				}
				int id = technologies[i].ID;
				if (StaticData.Technologies[tankId][id] > 0)
				{
					return true;
				}
				var delivery = StaticData.TechnologyDelivery;
				if (delivery != null && delivery.Key == id && delivery.SecondValue == tankId)
				{
					return true;
				}
				for (int j = 0; j < StaticData.TechnologiesDelivered.Count; j++)
				{
					if (StaticData.TechnologiesDelivered[j].Key == id && StaticData.TechnologiesDelivered[j].Value == tankId)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
