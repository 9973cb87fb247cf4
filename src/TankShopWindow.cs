/*
 * Drives the tank shop screen. Show registers this window as the shared ShopWindow for the info
 * panel and the list entries, fills the list, and refreshes with the active tank. Later clicks,
 * purchases and equips all come back through Refresh, which updates the info panel, the stat bars,
 * the selection marker and the 3D preview. Preview models are instantiated once for each tank that
 * has a hangar prefab and are toggled by index. Hiding the screen restores the preview to the
 * equipped tank.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Dordevel.UI;

public class TankShopWindow : AbstractScreen
{
	public TankShopParamField TankParams;
	public TankShopListElement[] Elements;
	public TankShopInfo TankInfo;

	public Transform ListElementSelect;
	public GameObject DefaultTankObject;

	public TankShopBoughtPopup BoughtPopup;

	private bool isActive = false;

	private TankSkinController currentTank;
	public TankSkinController CurrentTank { get { return currentTank; } }
	private GameObject[] tanksObjects;

	public override void Init()
	{
		base.Init();
		ShowCurrentTank();
	}

	public override void Show(object[] args = null)
	{
		isActive = true;

		TankShopInfo.ShopWindow = this;
		TankShopListElement.ShopWindow = this;

		ShowListElements();
		// Tank IDs serve directly as indices into TankParams here, and into tanksObjects in
		// ShowTankObject.
		Refresh(TankParamsList.Instant.TankParams[StaticData.PlayerParams.TankID]);
		HungarCamera.MovePositionStatic(HungarCamera.CameraPositionType.Top);

		base.Show(args);
	}

	public void Refresh(TankParams tankParams)
	{
		TankInfo.Show(tankParams);
		TankParams.Show(tankParams);

		// First throws if no list entry has this ID, so ShowListElements must already have bound
		// every tank.
		var element = Elements.First(x => x.TankParams.ID == tankParams.ID);
		ListElementSelect.position = element.transform.position;
		// Parenting the marker to the entry keeps it attached to that entry if the list moves.
		ListElementSelect.parent = element.transform;

		ShowTankObject(tankParams.ID);
	}

	private void ShowTankObject(int tankId)
	{
		CheckTankPrefabs();

		var found = false;
		currentTank = null;
		for (int i = 0; i < tanksObjects.Length; i++)
		{
			if (tanksObjects[i] != null)
			{
				if (i == tankId)
				{
					tanksObjects[i].SetActive(true);
					currentTank = tanksObjects[i].GetComponent<TankSkinController>();
					currentTank.Refresh();
					found = true;
				}
				else
				{
					tanksObjects[i].SetActive(false);
				}
			}
		}

		// The placeholder model appears only when the chosen tank has no instantiated prefab.
		DefaultTankObject.SetActive(!found);
	}

	private void CheckTankPrefabs()
	{
		// Models are rebuilt only when the tank count changes; otherwise the existing instances
		// are reused.
		if (tanksObjects != null && tanksObjects.Length == TankParamsList.Instant.TankParams.Length)
		{
			return;
		}

		if (tanksObjects != null)
		{
			for (int i = 0; i < tanksObjects.Length; i++)
			{
				Destroy(tanksObjects[i]);
			}
		}

		tanksObjects = new GameObject[TankParamsList.Instant.TankParams.Length];

		var parent = DefaultTankObject.transform.parent;
		for (int i = 0; i < TankParamsList.Instant.TankParams.Length; i++)
		{
			if (TankParamsList.Instant.TankParams[i].HungarPrefab == null)
				continue;

			tanksObjects[i] = Instantiate(
				TankParamsList.Instant.TankParams[i].HungarPrefab,
				parent);
			tanksObjects[i].transform.localPosition = Vector3.zero;
			tanksObjects[i].transform.localEulerAngles = Vector3.zero;
			// Each model receives the equipped cards and its own index as tank ID, and that ID
			// selects per-tank card models.
			tanksObjects[i].GetComponent<TankSkinController>().Init(StaticData.PlayerParams.EquipedCards, i);
		}
	}

	private void ShowListElements()
	{
		var count = 0;

		// Elements needs at least as many entries as there are tanks; leftover entries are hidden.
		for (int i = 0; i < TankParamsList.Instant.TankParams.Length; i++)
		{
			Elements[count].Show(TankParamsList.Instant.TankParams[i]);
			count++;
		}

		while (count < Elements.Length)
		{
			Elements[count++].Hide();
		}
	}

	public override void Hide(System.Action onHideCallback)
	{
		HungarCamera.MovePositionStatic(HungarCamera.CameraPositionType.Center);

		// Resets the preview so a browsed but unequipped tank does not stay visible after the shop
		// closes.
		ShowCurrentTank();

		isActive = false;
		base.Hide(onHideCallback);
	}

	public void ShowCurrentTank()
	{
		ShowTankObject(StaticData.PlayerParams.TankID);
	}
}
