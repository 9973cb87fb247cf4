/*
 * Drives the detail panel for the selected technology on the current tank and the three actions on
 * it. Show picks one state in a fixed priority: delivered and waiting, max level, level-locked, in
 * delivery, then buyable. It toggles the widgets to match that state. Buy starts a timed delivery
 * but does not raise the level. The level rises only in Equip, after TechnoWindow.CheckDelivery
 * has moved the finished delivery into StaticData.TechnologiesDelivered, or at once in ArriveNow
 * for premium money. Each action saves StaticData and then asks the shared TechnoWindow to
 * refresh, which calls Show again.
 */
using DG.Tweening;
using System.Text;
using UnityEngine.UI;
using UnityEngine;

public class TechnoInfo : MonoBehaviour
{

	/// <summary>
	/// Premium price per second of remaining delivery. The price is remaining seconds times 1/360
	/// plus 1, truncated, so 3600 s left costs 11 and 100 s left costs 1.
	/// </summary>
	private const float arriveNowKoef = 1f / 360;

	/// <summary>
	/// Assigned by TechnoWindow.Show, and needed by Buy, ArriveNow and Equip to redraw the window
	/// after they change StaticData.
	/// </summary>
	public static TechnoWindow TechnoWindow;

	public Text Level;
	public Text Name;
	public Text Description;

	public Text DeliveryTimer;
	public Text ActionText;
	public Image Icon;
	public GameObject DeliveryButton;
	public GameObject BuyButton;
	public GameObject EquipButton;

	public Text RequestText;
	public Text DeliveryPrice;
	public Text BuyPrice;

	public Color ActionBuyColor;
	public Color ActionDeliveryColor;
	public Color ActionEquipColor;
	public Color ActionDefaultColor;


	/// <summary>
	/// Technology last passed to Show; the action methods act on it, so Show must have run before
	/// any button can call them.
	/// </summary>
	Technology technology;
	/// <summary>
	/// Count of levels already installed for this technology on the current tank, cached by Show.
	/// It is also the index into Levels of the next level to buy.
	/// </summary>
	int level;

	public void Show(Technology technology)
	{
		this.technology = technology;

		level = StaticData.Technologies[StaticData.PlayerParams.TankID][technology.ID];

		// Shows the next level to buy, or the current level once maxed. With three Levels, level 1
		// shows 2 and level 3 shows 3.
		Level.text = Localizator.s("level").ToUpper() + " " + (level + (level < technology.Levels.Length ? 1 : 0));
		Name.text = Localizator.s(technology.Name);
		Description.text = Localizator.s(technology.Description);
		Icon.sprite = technology.SmallIcon;

		// A finished delivery for this technology and tank takes priority over every other state,
		// so the Equip button is what the player sees.
		for (int i = 0; i < StaticData.TechnologiesDelivered.Count; i++)
		{
			if (StaticData.TechnologiesDelivered[i].Key == technology.ID && StaticData.TechnologiesDelivered[i].Value == StaticData.PlayerParams.TankID)
			{
				ActionText.text = Localizator.s("Equip").ToUpper();
				ActionText.color = ActionEquipColor;
				DeliveryTimer.gameObject.SetActive(false);
				DeliveryButton.SetActive(false);
				BuyButton.SetActive(false);
				RequestText.gameObject.SetActive(false);
				EquipButton.gameObject.SetActive(true);
				return;
			}
		}

		//Max Level
		if (level >= technology.Levels.Length)
		{
			ActionText.text = Localizator.s("MaxLevel").ToUpper();
			ActionText.color = ActionDefaultColor;
			DeliveryTimer.gameObject.SetActive(false);
			DeliveryButton.gameObject.SetActive(false);
			BuyButton.gameObject.SetActive(false);
			RequestText.gameObject.SetActive(false);
			EquipButton.gameObject.SetActive(false);
			return;
		}

		//Not Avaible
		if (technology.Levels[level].LevelReq > StaticData.PlayerParams.Level)
		{
			// Reached only when level is below Levels.Length, so Levels[level] is the next level
			// and its LevelReq is compared with the player level.
			ActionText.text = Localizator.s("NotAvaible").ToUpper();
			ActionText.color = ActionDefaultColor;
			DeliveryTimer.gameObject.SetActive(false);
			DeliveryButton.SetActive(false);
			BuyButton.SetActive(false);
			RequestText.text = Localizator.s("Request").ToUpper() + " " + technology.Levels[level].LevelReq + " " + Localizator.s("Lv").ToUpper();
			RequestText.gameObject.SetActive(true);
			EquipButton.gameObject.SetActive(false);
			return;
		}

		//Delivery now
		if (StaticData.TechnologyDelivery != null && StaticData.TechnologyDelivery.Key == technology.ID && StaticData.TechnologyDelivery.SecondValue == StaticData.PlayerParams.TankID)
		{
			// TechnologyDelivery keeps the technology ID in Key, the start time in ticks in Value
			// and the tank ID in SecondValue; elapsed time is now minus the start.
			var timespan = new System.TimeSpan(SynchronizedTime.Time.Ticks - StaticData.TechnologyDelivery.Value);
			// The remaining time uses DeliverySeconds of Levels[level], the level being delivered,
			// because the installed count is raised only after delivery.
			int time = technology.Levels[level].DeliverySeconds - (int)timespan.TotalSeconds;

			var append = new StringBuilder();
			append.Append(Localizator.s("Arrival"));
			append.Append(": ");
			// Formats the time as H:MM:SS with unpadded hours; 3725 s gives 1:02:05.
			append.Append((time / 3600).ToString("#0"));
			append.Append(":");
			time %= 3600;
			append.Append((time / 60).ToString("00"));
			append.Append(":");
			time %= 60;
			append.Append(time.ToString("00"));

			DeliveryTimer.text = append.ToString();
			ActionText.text = Localizator.s("ArrivalNow").ToUpper();
			ActionText.color = ActionDeliveryColor;
			DeliveryButton.SetActive(true);
			DeliveryTimer.gameObject.SetActive(true);
			BuyButton.SetActive(false);
			RequestText.gameObject.SetActive(false);
			// Uses the same formula ArriveNow charges with, so the shown price matches the charge
			// at that moment.
			DeliveryPrice.text = ((int)((technology.Levels[level].DeliverySeconds - (int)timespan.TotalSeconds) * arriveNowKoef + 1f)).ToString();
			EquipButton.gameObject.SetActive(false);
			return;
		}

		//Buy
		DeliveryTimer.gameObject.SetActive(false);
		DeliveryButton.SetActive(false);
		RequestText.gameObject.SetActive(false);
		ActionText.text = Localizator.s("buy").ToUpper();
		ActionText.color = ActionBuyColor;
		// Shows the price of the next level, Levels[level].
		BuyPrice.text = technology.Levels[level].Price.ToString();
		EquipButton.gameObject.SetActive(false);
		BuyButton.SetActive(true);
		return;
	}

	public void Buy()
	{
		// TechnologyDelivery is a single slot shared by all technologies and tanks, so only one
		// delivery can run at a time.
		if (StaticData.TechnologyDelivery != null)
		{
			PopupWindow.Show(Localizator.s("TechnoDelivery"), Localizator.s("TechnoDelivery_message"), 1);
			return;
		}

		// Money is checked and taken before the delivery is recorded. The stored start tick is
		// what Show and CheckDelivery measure elapsed time against.
		if (PlayerInfo.Check(PlayerInfo.Param.Money, technology.Levels[level].Price))
		{
			PlayerInfo.Add(PlayerInfo.Param.Money, -technology.Levels[level].Price);
			StaticData.TechnologyDelivery = new ValueTriple<int, long, int>(technology.ID, SynchronizedTime.Time.Ticks, StaticData.PlayerParams.TankID);
			StaticData.Save();
			Dordevel.HungarTutorial.TechnologyBought(technology);
			Dordevel.SoundManager.Play("UpgradeBuy");
			Amplitude.Instance.logEvent("tech_buy", new System.Collections.Generic.Dictionary<string, object> {
				{"type", technology.TechnoType.ToString()},
				{"tech_level", level},
				{"battle_count", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart)},
                {"level", StaticData.PlayerParams.Level},
				{"tank_name", TankParamsList.Instant.TankParams[StaticData.PlayerParams.TankID].Name}
			});
			// Refresh calls Show again, which now lands in the delivery state for this technology.
			TechnoWindow.Refresh(technology);
		}
		else
		{
			PopupWindow.Show(Localizator.s("no_money"), Localizator.s("no_money_message"), 1);
		}
	}

	public void ArriveNow()
	{
		// Acts only while the running delivery is for this technology. The price is recomputed
		// from the current time with the same formula as the displayed price.
		if (StaticData.TechnologyDelivery != null && StaticData.TechnologyDelivery.Key == technology.ID)
		{	
			var timespan = new System.TimeSpan(SynchronizedTime.Time.Ticks - StaticData.TechnologyDelivery.Value);
			int price = (int)((technology.Levels[level].DeliverySeconds - (int)timespan.TotalSeconds) * arriveNowKoef + 1f);

			if (PlayerInfo.Check(PlayerInfo.Param.PremiumMoney, price))
			{
				PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, -price);
				// Raises the level directly and clears the slot, bypassing the
				// TechnologiesDelivered list that Equip uses.
				StaticData.Technologies[StaticData.PlayerParams.TankID][technology.ID]++;
				StaticData.TechnologyDelivery = null;
				StaticData.Save();
				Dordevel.SoundManager.Play("UpgradeDelivered");
				Amplitude.Instance.logEvent("tech_install_crystall", new System.Collections.Generic.Dictionary<string, object> {
					{"type", technology.TechnoType.ToString()},
					{"tech_level", StaticData.Technologies[StaticData.PlayerParams.TankID][technology.ID]},
				    {"battle_count", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart)},
				    {"level", StaticData.PlayerParams.Level},
					{"tank_name", TankParamsList.Instant.TankParams[StaticData.PlayerParams.TankID].Name}
				});
				TechnoWindow.Refresh(technology);
				// The popup gets the new level, read after the increment.
				TechnoWindow.EquipedPopup.Show(technology, StaticData.Technologies[StaticData.PlayerParams.TankID][technology.ID]);
			}
			else
			{
				PopupWindow.Show(Localizator.s("no_gold"), Localizator.s("no_gold_message"), 1);
			}
		}
	}

	public void Equip()
	{
		// Handles the first delivered entry for this technology and tank: it raises the level,
		// removes the entry and stops. Breaking right after RemoveAt keeps the loop from reading
		// shifted indices.
		for (int i = 0; i < StaticData.TechnologiesDelivered.Count; i++)
		{
			if (StaticData.TechnologiesDelivered[i].Key == technology.ID && StaticData.TechnologiesDelivered[i].Value == StaticData.PlayerParams.TankID)
			{
				StaticData.Technologies[StaticData.PlayerParams.TankID][technology.ID]++;
				StaticData.TechnologiesDelivered.RemoveAt(i);
				StaticData.Save();
				Dordevel.SoundManager.Play("UpgradeDelivered");
				Amplitude.Instance.logEvent("tech_install_time", new System.Collections.Generic.Dictionary<string, object> {
					{"type", technology.TechnoType.ToString()},
					{"tech_level", StaticData.Technologies[StaticData.PlayerParams.TankID][technology.ID]},
				    {"battle_count", PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.DeathMatchStart)},
				    {"level", StaticData.PlayerParams.Level},
					{"tank_name", TankParamsList.Instant.TankParams[StaticData.PlayerParams.TankID].Name}
				});
				TechnoWindow.Refresh(technology);
				TechnoWindow.EquipedPopup.Show(technology, StaticData.Technologies[StaticData.PlayerParams.TankID][technology.ID]);
				AchivmentsManager.UpgradesChanged();
				break;
			}
		}
	}
}
