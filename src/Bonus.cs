using System;

/// <summary>
/// On a card Value is a multiplier for the weapon Place; in a technology level it is added, whatever
/// the Place.
/// </summary>
[Serializable]
public class Bonus
{
	public BonusType Type;
	public Weapon.WeaponPlace Place;
	public float Value;

	public enum BonusType
	{
		Tank_Health, Tank_Acceleration, Tank_Speed, Weapon_RotateSpeed, Weapon_Damage, Weapon_Reload, Weapon_BulletSpeed
	}
}
