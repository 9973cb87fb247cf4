/*
 * Screen that owns the technology list, the detail panel and the stat comparison, and keeps them
 * in step. Show sets the static TechnoWindow references, settles any finished delivery, fills the
 * list and selects a first technology. Refresh then updates every part for one technology and
 * points the camera at the matching tank part. CheckDelivery moves an elapsed delivery from
 * StaticData.TechnologyDelivery into StaticData.TechnologiesDelivered and drops duplicate entries.
 * Update reruns CheckDelivery and Refresh every half second, which keeps the timer and states
 * current.
 */
using UnityEngine;
using Dordevel;
using Dordevel.UI;
using System.Linq;

public class TechnoWindow : AbstractScreen {

	public TechnoTankParamField TankParams;
	public TechnoInfo TechnoInfo;
	public TechnoListElement[] TechnoListElements;
	public Transform ListElementSelect;
	public TechnoEquipedPopup EquipedPopup;

	Technology currentTechnology;

	public override void Show(object[] args = null)
	{
		TechnoInfo.TechnoWindow = this;
		TechnoListElement.TechnoWindow = this;
		CheckDelivery();
		RefreshListElements();

		// Outside the tutorial's technology step the first technology is selected. During that
		// step only Tower technologies stay clickable, and the last Tower one found is selected.
		if (!HungarTutorial.isActive || HungarTutorial.State != HungarTutorial.TutorialState.TechnoWindow)
		{
			Refresh(TechnologiesList.Instance.Technologies[0]);
		}
		else
		{
			for (int i = 0; i < TechnologiesList.Instance.Technologies.Length; i++)
			{
				if (TechnoListElements[i].Technology.TechnoType == Technology.Type.Tower)
				{
					Refresh(TechnoListElements[i].Technology);
				}
				else
				{
					TechnoListElements[i].Interactable = false;
				}
			}
		}

		// Set after the initial Refresh calls, so those leave the camera alone; later refreshes
		// move it.
		isActive = true;
		base.Show(args);
	}

	public static void CheckDelivery()
	{
		long now = SynchronizedTime.Time.Ticks;
		if (StaticData.TechnologyDelivery != null)
		{
			int technologyID = StaticData.TechnologyDelivery.Key;
			// A delivery for a technology already at max level on its tank is dropped without
			// saving.
			if (StaticData.Technologies[StaticData.TechnologyDelivery.SecondValue][technologyID] >= TechnologiesList.Instance.Technologies[technologyID].Levels.Length)
			{
				StaticData.TechnologyDelivery = null;
				return;
			}
			else
			{
				var deliveryTime = new System.TimeSpan(now - StaticData.TechnologyDelivery.Value).TotalSeconds;
				// Elapsed seconds are compared with DeliverySeconds of the level right after the
				// installed ones, which is the level the running delivery is for.
				if (deliveryTime >= TechnologiesList.Instance.Technologies[technologyID].Levels[StaticData.Technologies[StaticData.TechnologyDelivery.SecondValue][technologyID]].DeliverySeconds)
				{
					StaticData.TechnologiesDelivered.Add(new ValuePair<int, int>(technologyID, StaticData.TechnologyDelivery.SecondValue));
					StaticData.TechnologyDelivery = null;
					StaticData.Save();
				}
			}
		}

		//Clean deliveries
		if (StaticData.TechnologiesDelivered.Count > 1)
		{
			// Removes later duplicates of each technology and tank pair; j-- rechecks the entry
			// that RemoveAt shifted into slot j.
			for (int i = 0; i < StaticData.TechnologiesDelivered.Count - 1; i++)
			{
				for (int j = i + 1; j < StaticData.TechnologiesDelivered.Count; j++)
				{
					if (i == j)
						continue;

					if (StaticData.TechnologiesDelivered[i].Key == StaticData.TechnologiesDelivered[j].Key && StaticData.TechnologiesDelivered[i].Value == StaticData.TechnologiesDelivered[j].Value)
					{
						StaticData.TechnologiesDelivered.RemoveAt(j);
						j--;
					}
				}
			}
		}
	}

	public void RefreshWarnings()
	{
		for (int i = 0; i < TechnoListElements.Length; i++)
		{
			TechnoListElements[i].RefreshWarning();
		}
	}

	public void RefreshListElements()
	{
		int count = 0;
		// Shows one element per technology in list order and hides the rest, so there must be at
		// least as many elements as technologies.
		for(int i = 0; i < TechnologiesList.Instance.Technologies.Length; i++)
		{
			TechnoListElements[count].Show(TechnologiesList.Instance.Technologies[i]);
			count++;
		}

		while(count < TechnoListElements.Length)
		{
			TechnoListElements[count++].Hide();
		}
	}

	public void Refresh(Technology technology)
	{
		currentTechnology = technology;
		TechnoInfo.Show(technology);
		TankParams.Show(technology);
		// First throws if no list element holds this technology ID. The selection marker is placed
		// on the element and reparented to it so it follows that element.
		var element = TechnoListElements.First(x => x.Technology.ID == technology.ID);
		ListElementSelect.position = element.transform.position;
		ListElementSelect.parent = element.transform;
		RefreshWarnings();

		if (isActive)
		{
			HungarCamera.CameraPositionType cameraTarget;
			switch (technology.TechnoType)
			{
				case Technology.Type.Armor:
					cameraTarget = HungarCamera.CameraPositionType.Armor;
					break;
				case Technology.Type.Engine:
					cameraTarget = HungarCamera.CameraPositionType.Engine;
					break;
				case Technology.Type.Gun:
					cameraTarget = HungarCamera.CameraPositionType.MainGun;
					break;
				case Technology.Type.Tower:
					cameraTarget = HungarCamera.CameraPositionType.Tower;
					break;
				case Technology.Type.Track:
					cameraTarget = HungarCamera.CameraPositionType.Track;
					break;
				default:
					cameraTarget = HungarCamera.CameraPositionType.Center;
					break;
			}
			HungarCamera.MovePositionStatic(cameraTarget);
		}
	}

	float updateTimer;

	void Update()
	{
		updateTimer += Time.deltaTime;
		// Every half second, settles deliveries and then redraws the current technology so the
		// timer counts down.
		if (updateTimer > 0.5f)
		{
			CheckDelivery();
			Refresh(currentTechnology);
			updateTimer = 0;
		}
	}

	bool isActive;

	public override void Hide(System.Action onHideCallback)
	{
		HungarCamera.MovePositionStatic(HungarCamera.CameraPositionType.Center);
		isActive = false;
		base.Hide(onHideCallback);
	}
}
