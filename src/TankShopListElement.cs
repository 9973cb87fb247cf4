/*
 * One entry in the shop's tank list: Show binds a tank and activates the entry, and Click asks the
 * shared shop window to display that tank.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class TankShopListElement : MonoBehaviour
{
	public Text Name;
	public Image Icon;

	public static TankShopWindow ShopWindow;

	private TankParams tankParams;
	/// <summary>
	/// The window's Refresh reads this to find the list entry that matches a tank ID.
	/// </summary>
	public TankParams TankParams { get { return tankParams; } }

	public void Show(TankParams tankParams)
	{
		this.tankParams = tankParams;
		Name.text = Localizator.s(tankParams.Name);
		Icon.sprite = tankParams.Icon;
		gameObject.SetActive(true);
	}

	public void Click()
	{
		SoundManager.PlayClick();
		ShopWindow.Refresh(tankParams);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
