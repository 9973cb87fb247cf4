/*
 * Fills the shop's detail panel for one tank and carries out buying and equipping. Show picks one
 * of five states in a fixed order: already selected, unreleased (negative level requirement),
 * level too low, owned, or purchasable. Each state sets the buy and equip buttons and the texts to
 * match. Buy and Equip act on the tank last passed to Show, and both call back into the static
 * ShopWindow, which must be assigned before either runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class TankShopInfo : MonoBehaviour
{
	public static TankShopWindow ShopWindow;
	public Text Name;
	public Text Description;
	public Text ActionText;
	public GameObject BuyButton;
	public GameObject EquipButton;
	public Text RequestText;
	public Text BuyPrice;
	public Image BuyCoinIcon;
	public Sprite Money;
	public Sprite Crystal;

	private TankParams tankParams;

	public void Show(TankParams tankParams)
	{
		this.tankParams = tankParams;

		Name.text = Localizator.s(tankParams.Name);
		Description.text = Localizator.s(tankParams.Description);

		if (tankParams.ID == StaticData.PlayerParams.TankID)
		{
			BuyButton.SetActive(false);
			EquipButton.SetActive(false);
			RequestText.gameObject.SetActive(false);
			ActionText.text = Localizator.s("tank_selected").ToUpper();
		}
		else if (tankParams.LevelReq < 0)
		{
			BuyButton.SetActive(false);
			EquipButton.SetActive(false);
			ActionText.text = Localizator.s("NotAvaible").ToUpper();
			RequestText.text = Localizator.s("in_this_version").ToUpper();
			RequestText.gameObject.SetActive(true);
		}
		else if (tankParams.LevelReq > StaticData.PlayerParams.Level)
		{
			BuyButton.SetActive(false);
			EquipButton.SetActive(false);
			ActionText.text = Localizator.s("NotAvaible").ToUpper();
			RequestText.text = Localizator.s("Request").ToUpper() + 
				" " + tankParams.LevelReq + 
				" " + Localizator.s("Lv").ToUpper();
			RequestText.gameObject.SetActive(true);
		}
		else if (StaticData.BoughtTanks.Contains(tankParams.ID))
		{
			BuyButton.SetActive(false);
			EquipButton.SetActive(true);
			ActionText.text = string.Empty;
			RequestText.gameObject.SetActive(false);
		}
		else
		{
			BuyButton.SetActive(true);
			EquipButton.SetActive(false);
			ActionText.text = Localizator.s("buy").ToUpper();
			// F0 drops the fraction, so a price of 1500.0 shows as 1500.
			BuyPrice.text = tankParams.Price.Value.ToString("F0");
			BuyCoinIcon.sprite = tankParams.Price.Type == Coin.CoinType.Value ? Money : Crystal;
			RequestText.gameObject.SetActive(false);
		}
	}

	public void Buy()
	{
		if (PlayerInfo.Check(tankParams.Price))
		{
			// The price is deducted only after Check passes, and the ID is recorded as owned
			// before Equip runs.
			PlayerInfo.Add(-tankParams.Price);
			StaticData.BoughtTanks.Add(tankParams.ID);
			StaticData.Save();
			Equip();
			ShopWindow.BoughtPopup.Show(tankParams.Icon, false);
			SoundManager.Play("tank_buy");
			AchivmentsManager.RefreshAchivment(AchivmentsManager.Achivment.AchivmentType.BuyTank);
		}
		else
		{
			PopupWindow.Show(
				Localizator.s("no_money"),
				Localizator.s("no_money_message"));
			SoundManager.PlayClick();
		}
	}

	public void Equip()
	{
		// Making this the active tank before refreshing means Show takes its first branch and
		// hides both buttons.
		StaticData.PlayerParams.TankID = tankParams.ID;
		ShopWindow.Refresh(tankParams);
	}
}
