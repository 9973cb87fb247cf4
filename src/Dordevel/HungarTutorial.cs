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
		/// True while progress is 1 to 5.
		/// </summary>
		public static bool isActive
		{
			get
			{
				int progress = SavePrefs.GetInt(KEY);
				return progress >= 1 && progress <= 5;
			}
		}

		/// <summary>
		/// A tower upgrade bought during the lesson ends it: saves 6, so the polygon starts the sniper lesson.
		/// </summary>
		public static void TechnologyBought(Technology technology)
		{
			if (isActive && technology.TechnoType == Technology.Type.Tower)
			{
				SavePrefs.SetInt(KEY, 6, true);
			}
		}
	}
}
