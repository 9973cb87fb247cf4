/*
 * Serializable weapon definition kept in WeaponList. Type is its key in WeaponList.Items, and
 * Place is what WeaponList.WeaponPlace returns.
 */
using System;
using UnityEngine;

[Serializable]
public class Weapon
{
	public string Name;
	public string Description;

	public float BaseDamage;
	public float ExplosionRange;
	public float ExplosionForce;
	public float BaseSpeed;

	public bool Autotarget;
	public bool EndlessAmmo;

	public Sprite CursorIcon;

	public BulletController.BulletsType BulletsType;
	public WeaponType Type;
	public float ReloadSpeed;
	public WeaponPlace Place;
	public Sprite ButtonIcon;

	public GameObject ShootEffect;

	public bool AutoTargetDisable;
	public bool ShowButtonDelay;

	public SoundName[] ShootSounds;

	/// <summary>
	/// Place groups weapons by slot, separate from the specific kind given by WeaponType.
	/// </summary>
	public enum WeaponPlace
	{
		Machinegun, SpecialGun, Action
	}

	public enum WeaponType
	{
		Machingun, Maingun, ExplosiveMachingun, Shotgun, Rocket, AutotargetRocket, Bomb,
		EMS, AirStrike, Binoculars, Railgun, Mortar, Laser, GravitationGun, ForceField, RadarImpulse, None, Ram, Gauss
	}
}
