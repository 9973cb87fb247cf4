using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A destroyable object with health: tanks, buildings, mission targets. Inactive until Init.
/// </summary>
public class MapActiveObject : DestroybleObject
{
	public string Name;
	public PlayerParams PlayerParams;
	public float MaxHealth;
	public ExplosionController.ExplosionType DestroyExplosion = ExplosionController.ExplosionType.TankDestroy;

	protected float _health;

	private Coroutine _powerOffCoroutine;
	private List<MonoBehaviour> _poweredOff = new List<MonoBehaviour>();

	/// <summary>
	/// Fraction of MaxHealth, 0..1.
	/// </summary>
	public float health
	{
		get { return MaxHealth > 0f ? _health / MaxHealth : 0f; }
	}

	/// <summary>
	/// World bounds of the body: the first enabled solid collider of the hierarchy (wheels left
	/// out), else an empty box at the position.
	/// </summary>
	public Bounds bounds
	{
		get
		{
			Collider[] colliders = GetComponentsInChildren<Collider>(false);
			for (int i = 0; i < colliders.Length; i++)
			{
				if (colliders[i].enabled && !colliders[i].isTrigger && !(colliders[i] is WheelCollider))
				{
					return colliders[i].bounds;
				}
			}
			return new Bounds(transform.position, Vector3.zero);
		}
	}

	public Vector3 center
	{
		get { return bounds.center; }
	}

	public Vector3 position
	{
		get { return transform.position; }
	}

	protected override void Awake()
	{
		isActive = false;
	}

	public void Init()
	{
		_health = MaxHealth;
		isActive = true;
	}

	public override void Hit(float damage, Vector3 point, Vector3 direction, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
	{
		if (!isActive)
		{
			return;
		}
		_health -= damage;
		if (_health <= 0f)
		{
			Die(sender, weaponType, sniperShot);
		}
	}

	public bool HasCollider(Collider collider)
	{
		if (collider == null)
		{
			return false;
		}
		for (Transform t = collider.transform; t != null; t = t.parent)
		{
			if (t == transform)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Disables the other behaviours of the hierarchy for duration seconds; a new call restarts
	/// the count.
	/// </summary>
	public void SetPowerOff(float duration)
	{
		if (_powerOffCoroutine != null)
		{
			StopCoroutine(_powerOffCoroutine);
		}
		MonoBehaviour[] behaviours = GetComponentsInChildren<MonoBehaviour>(false);
		for (int i = 0; i < behaviours.Length; i++)
		{
			if (behaviours[i] != this && behaviours[i].enabled)
			{
				behaviours[i].enabled = false;
				_poweredOff.Add(behaviours[i]);
			}
		}
		_powerOffCoroutine = StartCoroutine(PowerOn(duration));
	}

	private IEnumerator PowerOn(float duration)
	{
		yield return new WaitForSeconds(duration);
		for (int i = 0; i < _poweredOff.Count; i++)
		{
			_poweredOff[i].enabled = true;
		}
		_poweredOff.Clear();
		_powerOffCoroutine = null;
	}

	protected virtual void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.layer == 13)
		{
			GameController.ObjectInWaypoint(this, collider, true);
		}
	}

	protected virtual void OnTriggerExit(Collider collider)
	{
		if (collider.gameObject.layer == 13)
		{
			GameController.ObjectInWaypoint(this, collider, false);
		}
	}
}
