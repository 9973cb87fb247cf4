/*
 * Offers to lower the graphics settings when the frame rate is low, then lowers them step by step.
 * Init must run first, because it creates the FPSChecker that isFpsLow and the optimizer read.
 * Show stays up only when average FPS is under 25. Action hides the buttons and starts two
 * coroutines: one animates the dots, and the other lowers one quality setting per second. The
 * lowering stops once FPS reaches 25 or nothing is left to lower, and then the panel is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TutorialGraphicsOptimize : ElementAnimator
{
	public Text MessageText;
	public Text Dots;
	public Button CloseButton;
	public AnimatedButton ActionButton;

	FPSChecker _fpsChecker;

	public void Init()
	{
		Init(false);
		_fpsChecker = new GameObject("TutorialFpsChecker").AddComponent<FPSChecker>();
	}

	/// <summary>
	/// The threshold is 25 average FPS, the same value the optimizer checks after each step.
	/// </summary>
	public bool isFpsLow { get { return _fpsChecker.AvgFPS < 25; } }

	public override void Show()
	{
		if(!isFpsLow)
		{
			Hide();
			return;
		}

		MessageText.text = Localizator.s("GraphicsOptimizeMessage");
		Dots.gameObject.SetActive(false);
		ActionButton.gameObject.SetActive(true);
		CloseButton.gameObject.SetActive(true);
		base.Show();
	}

	public void Action()
	{
		MessageText.text = Localizator.s("optimizing");
		Dots.text = string.Empty;
		Dots.gameObject.SetActive(true);
		ActionButton.gameObject.SetActive(false);
		CloseButton.gameObject.SetActive(false);
		// Both coroutines are started by method name, so renaming either method breaks these calls
		// without a compile error.
		StartCoroutine("OptimizeCoroutine");
		StartCoroutine("DotsCoroutine");
	}

	IEnumerator DotsCoroutine()
	{
		int dotsCount = 0;
		var delay = new WaitForSeconds(0.25f);
		// Cycles through 0, 1, 2 and 3 dots every 0.25 s, and ends once the component is no longer
		// active and enabled.
		while(isActiveAndEnabled)
		{
			var dots = string.Empty;
			for(int i = 0; i < dotsCount; i++)
			{
				dots += '.';
			}
			Dots.text = dots;
			dotsCount = (dotsCount + 1) % 4;
			yield return delay;
		}
	}

	IEnumerator OptimizeCoroutine()
	{
		// Reads each setting from PlayerPrefs under "Quality_" plus the enum name, getting 0 when
		// the key is missing. This assumes QualityType values run from 0 without gaps.
		var settings = new Dictionary<QualityWindow.QualityField.QualityType, int>();
		for (int i = 0; i < System.Enum.GetValues(typeof(QualityWindow.QualityField.QualityType)).Length; i++)
		{
			settings.Add((QualityWindow.QualityField.QualityType)i, PlayerPrefs.GetInt("Quality_" + (QualityWindow.QualityField.QualityType)i));
		}

		var checkFpsDelay = new WaitForSeconds(1f);
		// Each pass lowers one setting, applies it through QualityWindow.SetSettingStatic, waits a
		// second and resamples FPS. The local dictionary tracks the values already applied.
		bool fpsLow = true;
		while(fpsLow)
		{
			// Priority order: cap QualityDistance and TextureQuality at 2, lower shadows to 1,
			// then resolution to 1, shadows to 0, QualityDistance and TextureQuality to 0, and
			// finally resolution to 0. When every setting is at its floor the loop ends.
			if (settings[QualityWindow.QualityField.QualityType.QualityDistance] > 2)
			{
				settings[QualityWindow.QualityField.QualityType.QualityDistance] = 2;
				QualityWindow.SetSettingStatic(QualityWindow.QualityField.QualityType.QualityDistance, 2);
				yield return checkFpsDelay;
				fpsLow = _fpsChecker.AvgFPS < 25;
			}
			else if (settings[QualityWindow.QualityField.QualityType.TextureQuality] > 2)
			{
				settings[QualityWindow.QualityField.QualityType.TextureQuality] = 2;
				QualityWindow.SetSettingStatic(QualityWindow.QualityField.QualityType.TextureQuality, 2);
				yield return checkFpsDelay;
				fpsLow = _fpsChecker.AvgFPS < 25;
			}
			else if (settings[QualityWindow.QualityField.QualityType.ShadowDistance] > 1 || settings[QualityWindow.QualityField.QualityType.ShadowResolution] > 1)
			{
				// Lowers the higher of the two shadow settings, and resolution on a tie. Distance
				// 3 and resolution 2 become 2 and 2, then 2 and 1, then 1 and 1.
				QualityWindow.QualityField.QualityType type = settings[QualityWindow.QualityField.QualityType.ShadowDistance] > settings[QualityWindow.QualityField.QualityType.ShadowResolution] ? QualityWindow.QualityField.QualityType.ShadowDistance : QualityWindow.QualityField.QualityType.ShadowResolution;
				settings[type]--;
				QualityWindow.SetSettingStatic(type, settings[type]);
				yield return checkFpsDelay;
				fpsLow = _fpsChecker.AvgFPS < 25;
			}
			else if (settings[QualityWindow.QualityField.QualityType.Resolution] > 1)
			{
				settings[QualityWindow.QualityField.QualityType.Resolution] -= 1;
				QualityWindow.SetSettingStatic(QualityWindow.QualityField.QualityType.Resolution, settings[QualityWindow.QualityField.QualityType.Resolution]);
				yield return checkFpsDelay;
				fpsLow = _fpsChecker.AvgFPS < 25;
			}

			else if (settings[QualityWindow.QualityField.QualityType.ShadowDistance] > 0 || settings[QualityWindow.QualityField.QualityType.ShadowResolution] > 0)
			{
				QualityWindow.QualityField.QualityType type = settings[QualityWindow.QualityField.QualityType.ShadowDistance] > settings[QualityWindow.QualityField.QualityType.ShadowResolution] ? QualityWindow.QualityField.QualityType.ShadowDistance : QualityWindow.QualityField.QualityType.ShadowResolution;
				settings[type]--;
				QualityWindow.SetSettingStatic(type, settings[type]);
				yield return checkFpsDelay;
				fpsLow = _fpsChecker.AvgFPS < 25;
			}
			else if (settings[QualityWindow.QualityField.QualityType.QualityDistance] > 0 || settings[QualityWindow.QualityField.QualityType.TextureQuality] > 0)
			{
				// A tie lowers TextureQuality.
				QualityWindow.QualityField.QualityType type = settings[QualityWindow.QualityField.QualityType.QualityDistance] > settings[QualityWindow.QualityField.QualityType.TextureQuality] ? QualityWindow.QualityField.QualityType.QualityDistance : QualityWindow.QualityField.QualityType.TextureQuality;
				settings[type]--;
				QualityWindow.SetSettingStatic(type, settings[type]);
				yield return checkFpsDelay;
				fpsLow = _fpsChecker.AvgFPS < 25;
			}
			else if (settings[QualityWindow.QualityField.QualityType.Resolution] > 0)
			{
				settings[QualityWindow.QualityField.QualityType.Resolution] -= 1;
				QualityWindow.SetSettingStatic(QualityWindow.QualityField.QualityType.Resolution, settings[QualityWindow.QualityField.QualityType.Resolution]);
				yield return checkFpsDelay;
				fpsLow = _fpsChecker.AvgFPS < 25;
			}
			else
			{
				break;
			}
		}

		// Reached when FPS recovers or the settings can go no lower.
		Hide();
	}
}
