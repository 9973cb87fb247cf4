using System;
using UnityEngine;

/// <summary>
/// An equippable card: a skin for tank Value, a weapon of WeaponType, or a bonus with Bonuses.
/// Object and HungarObject hold a model per tank id, item 0 being the fallback.
/// </summary>
[Serializable]
public class Card
{
	public string Name;
	public CardType Type;
	public int Value;
	public Texture TankTexture;
	public Weapon.WeaponType WeaponType;
	public GameObject[] Object;
	public GameObject[] HungarObject;
	public Bonus[] Bonuses;

	public enum CardType
	{
		Skin, Weapon, Bonus
	}
}
