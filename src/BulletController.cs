/*
 * Keeps a pool of bullets as children of this object: GetFree reuses the first inactive one or
 * makes a new one, and the static Launch overloads go through the instance that Load registered,
 * so Load must run before any shot.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bullet pool: bullets are child objects made on demand and reused once inactive.
/// </summary>
public class BulletController : MonoBehaviour
{
	public enum BulletsType
	{
		Bullet, Shell, Rocket, Bomb
	}

	private static BulletController _instance;

	private List<BulletBase> _bullets = new List<BulletBase>();

	public void Load()
	{
		_instance = this;
	}

	public void Hide()
	{
		for (int i = 0; i < _bullets.Count; i++)
		{
			_bullets[i].gameObject.SetActive(false);
		}
	}

	public static BulletBase Launch(BulletsType type, Vector3 position, Vector3 target, float damage, DestroybleObject.Faction faction, float explosionRange, float explosionForce, float speed, DestroybleObject sender, Weapon.WeaponType weaponType, bool sniperShot = false)
	{
		BulletBase bullet = _instance.GetFree();
		// Null as the homing target makes the bullet fly straight toward the given point.
		bullet.Launch(position, target, null, damage, faction, explosionRange, explosionForce, speed, sender, weaponType, sniperShot);
		return bullet;
	}

	/// <summary>
	/// A homing bullet that follows the target's center.
	/// </summary>
	public static BulletBase Launch(BulletsType type, Vector3 position, MapActiveObject target, float damage, DestroybleObject.Faction faction, float explosionRange, float explosionForce, float speed, DestroybleObject sender, Weapon.WeaponType weaponType, bool sniperShot = false)
	{
		BulletBase bullet = _instance.GetFree();
		// The target's center at launch sets the first direction; BulletBase re-aims at it each
		// step while it stays active.
		bullet.Launch(position, target.center, target, damage, faction, explosionRange, explosionForce, speed, sender, weaponType, sniperShot);
		return bullet;
	}

	private BulletBase GetFree()
	{
		for (int i = 0; i < _bullets.Count; i++)
		{
			// A bullet turns inactive when it hits something or passes its maximum distance, which
			// frees it for reuse.
			if (!_bullets[i].isActive)
			{
				return _bullets[i];
			}
		}
		GameObject bullet = new GameObject("Bullet");
		bullet.transform.parent = transform;
		_bullets.Add(bullet.AddComponent<BulletBase>());
		return _bullets[_bullets.Count - 1];
	}
}
