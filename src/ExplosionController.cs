using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Explosion pool: each effect is a child object "Explosion_&lt;type&gt;" shown for _EFFECT_TIME
/// seconds; explosions with a range hurt the hostile map objects around them.
/// </summary>
public class ExplosionController : MonoBehaviour
{
	public enum ExplosionType
	{
		Small, TankDestroy, RadarImpulse
	}

	private const float _EFFECT_TIME = 1f;

	private static ExplosionController _instance;

	private List<GameObject> _effects = new List<GameObject>();
	private List<float> _hideTimes = new List<float>();

	public void Load()
	{
		_instance = this;
	}

	public void Hide()
	{
		for (int i = 0; i < _effects.Count; i++)
		{
			_effects[i].SetActive(false);
		}
	}

	/// <summary>
	/// With range and damage, every active hostile vehicle, building and the player machine within
	/// range takes damage falling linearly to 0 at the range, and is pushed away.
	/// </summary>
	public static void Show(ExplosionType type, Vector3 position, float damage, DestroybleObject.Faction faction, float range, float force, DestroybleObject sender, Weapon.WeaponType weaponType)
	{
		_instance.ShowEffect(type, position);
		if (range <= 0f || damage <= 0f)
		{
			return;
		}
		List<MapActiveObject> targets = new List<MapActiveObject>(WorldController.VehiclesList);
		targets.AddRange(WorldController.BuildingsList);
		if (WorldController.PlayerMachine != null)
		{
			targets.Add(WorldController.PlayerMachine);
		}
		for (int i = 0; i < targets.Count; i++)
		{
			Vector3 offset = targets[i].center - position;
			if (!targets[i].isActive || targets[i].faction == faction || offset.magnitude > range)
			{
				continue;
			}
			targets[i].Hit(damage * (1f - offset.magnitude / range), targets[i].center, offset.normalized, sender, weaponType);
			if (targets[i].rigidbody != null)
			{
				targets[i].rigidbody.AddExplosionForce(force, position, range);
			}
		}
	}

	/// <summary>
	/// The effect at the target; the target's destroyable takes the full damage if hostile.
	/// </summary>
	public static void Show(ExplosionType type, Transform target, float damage, DestroybleObject.Faction faction)
	{
		_instance.ShowEffect(type, target.position);
		DestroybleObject obj = target.GetComponent<DestroybleObject>();
		if (obj != null && obj.faction != faction)
		{
			obj.Hit(damage, target.position, Vector3.zero);
		}
	}

	private void ShowEffect(ExplosionType type, Vector3 position)
	{
		string effectName = "Explosion_" + type;
		int index = -1;
		for (int i = 0; i < _effects.Count && index < 0; i++)
		{
			if (!_effects[i].activeSelf && _effects[i].name == effectName)
			{
				index = i;
			}
		}
		if (index < 0)
		{
			GameObject effect = new GameObject(effectName);
			effect.transform.parent = transform;
			_effects.Add(effect);
			_hideTimes.Add(0f);
			index = _effects.Count - 1;
		}
		_effects[index].transform.position = position;
		_effects[index].SetActive(true);
		_hideTimes[index] = Time.time + _EFFECT_TIME;
	}

	private void Update()
	{
		for (int i = 0; i < _effects.Count; i++)
		{
			if (_effects[i].activeSelf && Time.time >= _hideTimes[i])
			{
				_effects[i].SetActive(false);
			}
		}
	}
}
