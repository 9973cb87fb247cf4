using UnityEngine;

/// <summary>
/// Base of everything that weapons and rams can hit. A plain destroyable prop dies on its first
/// hit; MapActiveObject adds health.
/// </summary>
public class DestroybleObject : MonoBehaviour
{
	public enum ObjectType
	{
		CurrentPlayer, Vechicle
	}

	public enum Faction
	{
		Friend, Enemy
	}

	public ObjectType Type;
	public Faction faction;

	/// <summary>
	/// Null for static objects.
	/// </summary>
	public new Rigidbody rigidbody
	{
		get { return GetComponent<Rigidbody>(); }
	}

	public bool isActive { get; protected set; }

	protected virtual void Awake()
	{
		isActive = true;
	}

	public virtual void Hit(float damage, Vector3 point, Vector3 direction, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
	{
		if (isActive && damage > 0f)
		{
			Die(sender, weaponType, sniperShot);
		}
	}

	protected virtual void Die(DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
	{
		isActive = false;
		GameController.ObjectDestroyed(this, sender);
	}
}
