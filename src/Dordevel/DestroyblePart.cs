using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// A part of a bigger object: hits go to the object.
	/// </summary>
	public class DestroyblePart : DestroybleObject
	{
		public DestroybleObject TargetObject;

		public override void Hit(float damage, Vector3 point, Vector3 direction, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
		{
			TargetObject.Hit(damage, point, direction, sender, weaponType, sniperShot);
		}
	}
}
