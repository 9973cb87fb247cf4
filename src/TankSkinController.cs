/*
 * Builds and updates a tank model's visual loadout from its equipped cards. Init creates the
 * per-place weapon slots once and clones the body material, so texture changes stay local to this
 * instance. Refresh then matches the model to the card list: it applies a skin texture, creates or
 * replaces weapon models per mount place, adds or removes bonus models, and keeps only one armor.
 * Card models are chosen by tank ID, and hangar variants are used outside gameplay.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dordevel;

public class TankSkinController : MonoBehaviour
{
	public bool inGame = false;
	public GameObject TankObject;
	public Material TankBodyMaterial;
	public Texture DefaultTexture;
	public MeshFilter TankBody;
	public Transform MachinegunPoint;
	public Transform MaingunPoint;
	public Transform ActionPoint;
	public Transform BonusPoint;

	public Dictionary<Weapon.WeaponPlace, Transform> WeaponRotatePoint;
	public Dictionary<Weapon.WeaponPlace, WeaponObject> WeaponObject;
	private Dictionary<Weapon.WeaponPlace, bool> _haveWeapon;

	public Dictionary<int, Transform> BonusObjects;

	public List<int> EquipedCards;

	private Material _currentBodyMaterial;

	public int TankID;

	/// <summary>
	/// Guards the one-time setup, so calling Init again only updates the cards and ID and then
	/// refreshes.
	/// </summary>
	bool _initialized = false;

	public void Init(List<int> equipedCards, int tankID)
	{
		EquipedCards = equipedCards;
		TankID = tankID;

		if (!_initialized)
		{
			WeaponRotatePoint = new Dictionary<Weapon.WeaponPlace, Transform>()
			{
				{ Weapon.WeaponPlace.Machinegun, MachinegunPoint },
				{ Weapon.WeaponPlace.SpecialGun, MaingunPoint },
				{ Weapon.WeaponPlace.Action, ActionPoint },
			};

			WeaponObject = new Dictionary<Weapon.WeaponPlace, WeaponObject>()
			{
				{ Weapon.WeaponPlace.Machinegun, null },
				{ Weapon.WeaponPlace.SpecialGun, null },
				{ Weapon.WeaponPlace.Action, null }
			};

			_haveWeapon = new Dictionary<Weapon.WeaponPlace, bool>()
			{
				{ Weapon.WeaponPlace.Machinegun, false },
				{ Weapon.WeaponPlace.SpecialGun, false },
				{ Weapon.WeaponPlace.Action, false }
			};

			BonusObjects = new Dictionary<int, Transform>();

			if (_currentBodyMaterial == null)
			{
				// Renderers that share TankBodyMaterial are pointed at this clone, so setting its
				// mainTexture does not change other tanks that use the asset.
				_currentBodyMaterial = new Material(TankBodyMaterial);
				ChangeMaterial(transform, TankBodyMaterial, _currentBodyMaterial);
			}

			_initialized = true;
		}

		Refresh();
	}

	private void OnDestroy()
	{
		// The cloned material belongs to this component and is released with it.
		Destroy(_currentBodyMaterial);
	}

	public void Refresh()
	{
		// Starts as every bonus currently shown. Each bonus card that is still equipped is removed
		// from this list, and whatever remains is destroyed after the loop.
		var bonusesToDelete = new List<int>(BonusObjects.Keys);

		bool changedMaterial = false;
		// These flags are reset on each Refresh so that places whose weapon card was unequipped
		// get cleared after the loop.
		_haveWeapon[Weapon.WeaponPlace.Machinegun] = false;
		_haveWeapon[Weapon.WeaponPlace.SpecialGun] = false;
		_haveWeapon[Weapon.WeaponPlace.Action] = false;

		for (int i = 0; i < EquipedCards.Count; i++)
		{
			switch (CardList.Cards[EquipedCards[i]].Type)
			{
				case Card.CardType.Skin:
					// If several skin cards are equipped, the last one in the list sets the
					// texture.
					_currentBodyMaterial.mainTexture = CardList.Cards[EquipedCards[i]].TankTexture;
					changedMaterial = true;
					break;

				case Card.CardType.Weapon:
					var place = WeaponList.WeaponPlace(CardList.Cards[EquipedCards[i]].WeaponType);
					// The place is marked occupied before the model checks. As a result, a card
					// with no model still stops the cleanup loop from removing an existing object
					// at that place.
					_haveWeapon[place] = true;

					if (CardList.Cards[EquipedCards[i]].Object == null)
						break;

					if (WeaponObject[place] != null)
					{
						// A model of the same weapon type is kept instead of being recreated; a
						// model of a different type is destroyed and replaced.
						if (WeaponObject[place].WeaponType == CardList.Cards[EquipedCards[i]].WeaponType)
							break;
						else
						{
							Destroy(WeaponObject[place].gameObject);
							WeaponObject[place] = null;
						}
					}

					var originalObject = GetOriginalObject(CardList.Cards[EquipedCards[i]]);

					if (originalObject == null)
						break;

					var weaponObject = Instantiate(
						originalObject,
						WeaponRotatePoint[place]);
					InitGameObject(weaponObject, WeaponRotatePoint[place]);
					WeaponObject[place] = weaponObject.GetComponent<WeaponObject>();
					// New weapon models are also switched to the instance's body material, so
					// skins cover them too.
					ChangeMaterial(weaponObject.transform, TankBodyMaterial, _currentBodyMaterial);
					break;

				case Card.CardType.Bonus:
					if (bonusesToDelete.Contains(EquipedCards[i]))
					{
						bonusesToDelete.Remove(EquipedCards[i]);
					}


					// Only bonuses without an existing model are created, so repeated Refresh
					// calls do not duplicate them.
					if (!BonusObjects.ContainsKey(EquipedCards[i])
						&& CardList.Cards[EquipedCards[i]].Object != null)
					{
						var bonus = GetOriginalObject(CardList.Cards[EquipedCards[i]]);

						if (bonus == null)
							break;

						var bonusObject = Instantiate(
							bonus,
							BonusPoint);
						InitGameObject(bonusObject, BonusPoint);
						BonusObjects.Add(EquipedCards[i], bonusObject.transform);
					}

					break;

				default:
					break;
			}
		}

		foreach (var weapon in _haveWeapon)
		{
			if (!weapon.Value && WeaponObject[weapon.Key] != null)
			{
				Destroy(WeaponObject[weapon.Key].gameObject);
				WeaponObject[weapon.Key] = null;
			}
		}

		for (int i = 0; i < bonusesToDelete.Count; i++)
		{
			Destroy(BonusObjects[bonusesToDelete[i]].gameObject);
			BonusObjects.Remove(bonusesToDelete[i]);
		}

		// With no skin card equipped, the clone falls back to DefaultTexture.
		if (!changedMaterial)
		{
			_currentBodyMaterial.mainTexture = DefaultTexture;
		}


		var armors = new List<int>();

		for (int i = 0; i < EquipedCards.Count; i++)
		{
			if (CardList.ArmorCards.Contains(EquipedCards[i]))
			{
				armors.Add(EquipedCards[i]);
			}
		}

		if (armors.Count == 0) 
			return;
		// When several armor cards are equipped, the one that appears earliest in
		// CardList.ArmorCards is kept and the other armor models are destroyed. Example: with
		// ArmorCards [7, 9] and both equipped, 7 is kept and 9 is removed.
		for (int i = 0; i < CardList.ArmorCards.Count; i++)
		{
			if (armors.Contains(CardList.ArmorCards[i]))
			{
				for (int j = 0; j < armors.Count; j++)
				{
					if (armors[j] != CardList.ArmorCards[i])
					{
						Destroy(BonusObjects[armors[j]].gameObject);
						BonusObjects.Remove(armors[j]);
					}
				}

				break;
			}
		}
	}

	private GameObject GetOriginalObject(Card card)
	{
		// Hangar variants are used when not in game and the card defines them. With several
		// models, TankID selects one; a single model, or a TankID past the end, falls back to
		// entry 0. Example: with three models, TankID 4 gives entry 0 and TankID 2 gives entry 2.
		if (!inGame && card.HungarObject != null)
		{
			if (card.HungarObject.Length == 0)
				return null;
			if (card.HungarObject.Length == 1 || TankID >= card.HungarObject.Length)
				return card.HungarObject[0];

			return card.HungarObject[TankID];
		}
		else
		{
			if (card.Object.Length == 0)
				return null;
			if (card.Object.Length == 1 || TankID >= card.Object.Length)
				return card.Object[0];

			return card.Object[TankID];
		}
	}

	private void InitGameObject(GameObject item, Transform point)
	{
		// Resets local position, rotation and scale so the model sits exactly on the mount point.
		item.transform.parent = point;
		item.transform.localPosition = Vector3.zero;
		item.transform.localEulerAngles = Vector3.zero;
		item.transform.localScale = Vector3.one;
	}

	public static void ChangeMaterial(Transform target, Material oldMaterial, Material newMaterial)
	{
		var renderers = Utils.GetListOf<MeshRenderer>(target, true);
		for (int i = 0; i < renderers.Count; i++)
		{
			// Compares by reference, so only renderers that use this exact material asset are
			// switched.
			if (renderers[i].sharedMaterial == oldMaterial)
			{
				renderers[i].sharedMaterial = newMaterial;
			}
		}
	}

	private void SetLayer(Transform target, int layer)
	{
		// Applies the layer to target and, recursively, to every descendant.
		target.gameObject.layer = layer;
		for (int i = 0; i < target.childCount; i++)
		{
			SetLayer(target.GetChild(i), layer);
		}
	}
}
