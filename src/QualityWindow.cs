using UnityEngine;

public static class QualityWindow
{
	public class QualityField
	{
		public enum QualityType
		{
			QualityDistance, TextureQuality, ShadowDistance, ShadowResolution, Resolution
		}
	}

	/// <summary>
	/// Saves the level under "Quality_" + type, where TutorialGraphicsOptimize reads it.
	/// </summary>
	public static void SetSettingStatic(QualityField.QualityType type, int value)
	{
		PlayerPrefs.SetInt("Quality_" + type, value);
		PlayerPrefs.Save();
	}
}
