/*
 * Builds the hangar scene from code. Load creates the camera rig, an empty tank stand, and a
 * canvas holding the tank shop, the upgrade window, the main menu and a popup. The shop and
 * upgrade windows are built first, because GameStart.Screens lists them and the menu delegates
 * capture them. Shop and Techno share the Row and Stats helpers. Each list gets one button row per
 * entry in its data list, and each stats panel gets five bars.
 */
using Dordevel;
using Dordevel.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hangar: the camera rig, the tank stand, the menu, the tank shop, the upgrade screen and the
/// popup window.
/// </summary>
public static class HangarScene
{
	/// <summary>
	/// Used for the upgrade window's action colours and for the stat bars' positive fills and
	/// deltas.
	/// </summary>
	static readonly Color Green = new Color(0.2f, 0.8f, 0.2f, 1f);
	static readonly Color Orange = new Color(1f, 0.6f, 0f, 1f);

	public static void Load()
	{
		var start = new GameObject("GameStart").AddComponent<GameStart>();

		var rig = new GameObject("HangarCamera").AddComponent<HungarCamera>();
		rig.CameraPoint = Build.Object("CameraPoint", rig.transform, Vector3.zero).transform;
		// Makes one camera point per CameraPositionType name, in the order Enum.GetNames gives (by
		// value), stepping left as x = 6 - i. The third name therefore sits at x = 4; every point
		// is at y 3 and z -8.
		var positions = System.Enum.GetNames(typeof(HungarCamera.CameraPositionType));
		rig.Positions = Build.Array(positions.Length, i => Build.Object("Camera" + positions[i], rig.transform, new Vector3(6f - i, 3f, -8f)).transform);

		var stand = new GameObject("TankStand");
		// DefaultTank is an empty child of the stand and becomes the shop's DefaultTankObject.
		var defaultTank = Build.Object("DefaultTank", stand.transform, Vector3.zero);

		var canvas = Build.Ui("Canvas", null).transform;
		var shop = Shop(canvas, defaultTank);
		var techno = Techno(canvas);
		start.Screens = new AbstractScreen[] { shop, techno };

		// Each menu button holds its label.
		var menu = Build.Ui("MainMenu", canvas).transform;
		Build.Button("ShopButton", menu, delegate { shop.Show(); }).gameObject.AddComponent<Text>().text = "SHOP";
		Build.Button("UpgradeButton", menu, delegate { techno.Show(); }).gameObject.AddComponent<Text>().text = "UPGRADES";
		// Duel and Polygon load those scenes by name through StaticController.LoadLevel, while
		// shop and upgrades only show their windows.
		Build.Button("DuelButton", menu, delegate { StaticController.LoadLevel.Load("Duel"); }).gameObject.AddComponent<Text>().text = "DUEL";
		Build.Button("PolygonButton", menu, delegate { StaticController.LoadLevel.Load("Polygon"); }).gameObject.AddComponent<Text>().text = "POLYGON";

		var popup = Build.Ui<PopupWindow>("PopupWindow", canvas);
		popup.Title = Build.Text("PopupTitle", popup.transform);
		popup.Message = Build.Text("PopupMessage", popup.transform);
		// The popup's only button is OK, which hides the popup.
		popup.Buttons = new[] { Build.Button("PopupOk", popup.transform, popup.Hide).gameObject };
	}

	static TankShopWindow Shop(Transform canvas, GameObject defaultTank)
	{
		var shop = Build.Ui<TankShopWindow>("ShopWindow", canvas);
		Build.Button("ShopClose", shop.transform, delegate { shop.Hide(null); });
		shop.DefaultTankObject = defaultTank;
		shop.TankParams = Build.Ui<TankShopParamField>("ShopStats", shop.transform);
		shop.TankParams.Elems = Stats("ShopStat", shop.TankParams.transform);
		shop.ListElementSelect = Build.Image("ShopSelect", shop.transform).transform;
		// One row per entry in TankParamsList.Instant.TankParams, so the row count follows that
		// list's length when the hangar is built.
		shop.Elements = Build.Array(TankParamsList.Instant.TankParams.Length, i =>
		{
			var row = Row<TankShopListElement>("TankRow" + i, shop.transform, i, x => x.Click);
			row.Name = Build.Text("TankRow" + i + "Name", row.transform);
			row.Icon = Build.Image("TankRow" + i + "Icon", row.transform);
			return row;
		});

		var info = shop.TankInfo = Build.Ui<TankShopInfo>("TankInfo", shop.transform);
		info.Name = Build.Text("TankName", info.transform);
		info.Description = Build.Text("TankDescription", info.transform);
		info.ActionText = Build.Text("TankAction", info.transform);
		info.RequestText = Build.Text("TankRequest", info.transform);
		// BuyPrice and BuyCoinIcon are children of the buy button, so they show and hide with
		// info.BuyButton.
		var buy = Build.Button("BuyButton", info.transform, info.Buy);
		info.BuyButton = buy.gameObject;
		info.BuyPrice = Build.Text("BuyPrice", buy.transform);
		info.BuyCoinIcon = Build.Image("BuyCoinIcon", buy.transform);
		info.EquipButton = Build.Button("EquipButton", info.transform, info.Equip).gameObject;
		info.Money = new Sprite { name = "coin" };
		info.Crystal = new Sprite { name = "crystal" };

		var bought = shop.BoughtPopup = Build.Ui<TankShopBoughtPopup>("BoughtPopup", shop.transform);
		bought.Icon = Build.Image("BoughtIcon", bought.transform);
		Build.Text("BoughtTitle", bought.transform, "NEW TANK!");
		Build.Button("BoughtClose", bought.transform, bought.Hide);
		// The bought popup starts hidden, and its close button calls its Hide.
		bought.gameObject.SetActive(false);
		return shop;
	}

	static TechnoWindow Techno(Transform canvas)
	{
		var techno = Build.Ui<TechnoWindow>("TechnoWindow", canvas);
		Build.Button("TechnoClose", techno.transform, delegate { techno.Hide(null); });
		techno.TankParams = Build.Ui<TechnoTankParamField>("TechnoStats", techno.transform);
		techno.TankParams.Elems = Stats("TechnoStat", techno.TankParams.transform);
		techno.ListElementSelect = Build.Image("TechnoSelect", techno.transform).transform;
		// Uses the same row layout as the shop, one row per TechnologiesList.Instance.Technologies
		// entry, and each row also gets a "!" warning text.
		techno.TechnoListElements = Build.Array(TechnologiesList.Instance.Technologies.Length, i =>
		{
			var element = Row<TechnoListElement>("Techno" + i, techno.transform, i, x => x.Click);
			element.Name = Build.Text("Techno" + i + "Name", element.transform);
			element.Icon = Build.Image("Techno" + i + "Icon", element.transform);
			element.Warning = Build.Text("Techno" + i + "Warning", element.transform, "!").gameObject;
			return element;
		});

		var info = techno.TechnoInfo = Build.Ui<TechnoInfo>("TechnoInfo", techno.transform);
		info.Level = Build.Text("TechnoLevel", info.transform);
		info.Name = Build.Text("TechnoName", info.transform);
		info.Description = Build.Text("TechnoDescription", info.transform);
		info.DeliveryTimer = Build.Text("DeliveryTimer", info.transform);
		info.ActionText = Build.Text("TechnoAction", info.transform);
		info.RequestText = Build.Text("TechnoRequest", info.transform);
		info.Icon = Build.Image("TechnoIcon", info.transform);
		// The arrive-now and buy buttons carry their price texts as children.
		var arrive = Build.Button("ArriveNowButton", info.transform, info.ArriveNow);
		info.DeliveryButton = arrive.gameObject;
		info.DeliveryPrice = Build.Text("ArriveNowPrice", arrive.transform);
		var buy = Build.Button("TechnoBuyButton", info.transform, info.Buy);
		info.BuyButton = buy.gameObject;
		info.BuyPrice = Build.Text("TechnoBuyPrice", buy.transform);
		info.EquipButton = Build.Button("TechnoEquipButton", info.transform, info.Equip).gameObject;
		// Buy and equip share green, delivery is orange, and the default is white.
		info.ActionBuyColor = Green;
		info.ActionDeliveryColor = Orange;
		info.ActionEquipColor = Green;
		info.ActionDefaultColor = Color.white;

		var popup = techno.EquipedPopup = Build.Ui<TechnoEquipedPopup>("EquipedPopup", techno.transform);
		// The equipped popup also carries a BasePopup on the same object, and it starts hidden
		// below.
		popup.gameObject.AddComponent<BasePopup>();
		popup.TankPartIcon = Build.Image("EquipedPartIcon", popup.transform);
		popup.UpArrow = Build.Ui<Animation>("EquipedUpArrow", popup.transform);
		popup.LevelText = Build.Text("EquipedLevel", popup.transform);
		popup.StatIcon = Build.Image("EquipedStatIcon", popup.transform);
		popup.StatName = Build.Text("EquipedStatName", popup.transform);
		popup.StatValue = Build.Text("EquipedStatValue", popup.transform);
		popup.StatDelta = Build.Text("EquipedStatDelta", popup.transform);
		popup.StatDeltaAnimation = popup.StatDelta.gameObject.AddComponent<Animation>();
		popup.FillGreen = Build.Image("EquipedFillGreen", popup.transform);
		popup.FillOrange = Build.Image("EquipedFillOrange", popup.transform);
		Build.Button("EquipedClose", popup.transform, popup.Hide);
		popup.gameObject.SetActive(false);
		return techno;
	}

	/// <summary>
	/// A list row: a button that calls the row's click method.
	/// </summary>
	static T Row<T>(string name, Transform list, int index, System.Func<T, UnityEngine.Events.UnityAction> click) where T : Component
	{
		var button = Build.Button(name, list, null);
		// Rows stack 60 apart down from y 200 at x -400: index 0 sits at 200 and index 3 at 20.
		button.transform.localPosition = new Vector3(-400f, 200f - 60f * index, 0f);
		// The row component must exist before click(row) runs, because click turns that row into
		// the listener. For example, x => x.Click binds this row's Click.
		var row = button.gameObject.AddComponent<T>();
		button.onClick.AddListener(click(row));
		return row;
	}

	/// <summary>
	/// Five stat bars, each with its name, value, delta and two fills.
	/// </summary>
	static TechnoTankParamElem[] Stats(string name, Transform parent)
	{
		// Both windows use these same five TechnoTankParamElem bars. Positive fills and deltas are
		// green, negative ones red.
		return Build.Array(5, i =>
		{
			var elem = Build.Ui<TechnoTankParamElem>(name + i, parent);
			elem.Name = Build.Text(name + i + "Name", elem.transform);
			elem.Value = Build.Text(name + i + "Value", elem.transform);
			elem.DeltaValue = Build.Text(name + i + "Delta", elem.transform);
			elem.FillGreen = Build.Image(name + i + "FillGreen", elem.transform);
			elem.FillOrange = Build.Image(name + i + "FillOrange", elem.transform);
			elem.Icon = Build.Image(name + i + "Icon", elem.transform);
			elem.FillPositive = Green;
			elem.FillNegative = Color.red;
			elem.PositiveDeltaColor = Green;
			elem.NegativeDeltaColor = Color.red;
			return elem;
		});
	}
}
