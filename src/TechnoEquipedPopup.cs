/*
 * Shows the popup after a technology upgrade and animates one stat bar from its old value to its
 * new one. The first Show rebuilds the pre-upgrade levels by lowering the upgraded technology by
 * one and computes both stat sets. It then maps the technology type to a stat and divides by that
 * stat's MaxValue. The second Show sets the icons and texts and starts the animation, either once
 * the BasePopup finishes showing or immediately when there is none.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class TechnoEquipedPopup : MonoBehaviour
{
	public Image TankPartIcon;
	public Animation UpArrow;
	public Text LevelText;
	public Image StatIcon;
	public Text StatName;
	public Text StatValue;
	public Text StatDelta;
	public Image FillGreen;
	public Image FillOrange;

	public Animation StatDeltaAnimation;

	private BasePopup animator;

	private bool initialized = false;

	/// <summary>
	/// Runs once; the popup starts hidden so that the first Show can animate it in.
	/// </summary>
	public void Init()
	{
		if (initialized)
			return;

		animator = GetComponent<BasePopup>();
		animator.Init(false);
		animator.InstantHide();
		
		initialized = true;
	}

	public void Show(Technology tech, int level)
	{
		var weapon = Weapon.WeaponType.Maingun;
		// newParams uses current levels, which already include the upgrade.
		var newParams = TechnoTankParamField.GetPrams(StaticData.Technologies[StaticData.PlayerParams.TankID], weapon);

		// The levels are copied so the stored technology array stays unchanged while one entry is
		// decremented.
		var oldTechnologies = new int[StaticData.Technologies[StaticData.PlayerParams.TankID].Length];
		for (int i = 0; i < oldTechnologies.Length; i++)
		{
			oldTechnologies[i] = StaticData.Technologies[StaticData.PlayerParams.TankID][i];
			if (i == tech.ID)
			{
				oldTechnologies[i]--;
			}
		}

		var oldParams = TechnoTankParamField.GetPrams(oldTechnologies, weapon);

		TankStat.StatType statType;
		switch (tech.TechnoType)
		{
			case Technology.Type.Armor:
				statType = TankStat.StatType.Health;
				break;

			case Technology.Type.Engine:
				statType = TankStat.StatType.Speed;
				break;

			case Technology.Type.Gun:
				statType = TankStat.StatType.Damage;
				break;

			case Technology.Type.Tower:
				statType = TankStat.StatType.ShootSpeed;
				break;

			case Technology.Type.Track:
				statType = TankStat.StatType.Mobility;
				break;

			default:
				// Any unlisted technology type falls back to Health.
				statType = TankStat.StatType.Health;
				break;
		}

		var statParams = TankParamsList.GetTankStat(statType);

		// Example: with MaxValue 200, an old health of 100 and a new one of 120 give 0.5 and 0.6
		// to the bar, and the delta text becomes +10.
		Show(tech.BigIcon, level, Localizator.s(statParams.Type.ToString()),
			oldParams[statType] / statParams.MaxValue, newParams[statType] / statParams.MaxValue,
			statParams.Icon);
	}

	public void Show(Sprite partIcon, int level, string statName, float value, float newValue, Sprite statIcon)
	{
		Init();

		TankPartIcon.sprite = partIcon;

		UpArrow.gameObject.SetActive(false);

		LevelText.text = Localizator.s("level").ToUpper() + " " + level;

		StatIcon.sprite = statIcon;
		StatName.text = statName;

		SetValues(value, newValue);
		StatDelta.text = "+" + ((newValue - value) * 100).ToString("F0");

		var color = StatDelta.color;
		// Alpha is set back to full in case the delta animation left the text faded.
		color.a = 1f;
		StatDelta.color = color;
		StatDelta.gameObject.SetActive(true);
		// Re-enabled because SetValues hides the orange bar once the green fill reaches the
		// target.
		FillOrange.gameObject.SetActive(true);


		if (animator != null)
		{
			// With a BasePopup, the animation starts only after the popup's show transition,
			// through OnShow.
			animator.OnShow = () =>
			{
				StartAnimation(value, newValue);
			};
			animator.Show();
		}
		else
		{
			gameObject.SetActive(true);
			StartAnimation(value, newValue);
		}
	}

	private void StartAnimation(float value, float newValue)
	{
		UpArrow.gameObject.SetActive(true);
		UpArrow.Play();
		// Over a 2-second timer, the green fill moves between value and newValue using time/2. For
		// example, at time 1 with 0.5 and 0.6 it shows 0.55. The completion callback sets both to
		// newValue, which hides the orange bar.
		Timer.StartTimer(2f,
			() => {
				SetValues(newValue, newValue);
			},
			true,
			time => {
				SetValues(value + (newValue - value) * (1 - time / 2f), newValue);
			});

		StatDeltaAnimation.Play();
	}

	private void SetValues(float value, float newValue)
	{
		// While below the target, green shows the current value and orange shows the target behind
		// it. The displayed number is the fraction times 100.
		if (value < newValue)
		{
			StatValue.text = (value * 100f).ToString("F0");
			FillGreen.fillAmount = value;
			FillOrange.fillAmount = newValue;
		}
		else
		{
			FillOrange.gameObject.SetActive(false);
			StatValue.text = (value * 100f).ToString("F0");
			FillGreen.fillAmount = value;
		}
	}

	public void Hide()
	{
		if (animator != null)
		{
			animator.Hide();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

}
