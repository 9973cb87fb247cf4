/*
 * Sets the icon and the instant flag, then shows the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UI
{
	public class TankShopBoughtPopup : BasePopup
	{
		public Image Icon;

		public void Show(Sprite icon, bool instant)
		{
			Icon.sprite = icon;
			Init(instant);
			Show();
		}
	}
}
