using UnityEngine;

/// <summary>
/// A pooled bullet: flies each physics step toward its target point (or homing target), hits the
/// first destroyable of another faction on its way, explodes if it has a range, then goes
/// inactive. It also goes inactive after _MAX_DISTANCE of flight.
/// </summary>
public class BulletBase : MonoBehaviour
{
	private const int _HIT_MASK = (1 << 0) | (1 << 8) | (1 << 11) | (1 << 14);
	private const float _MAX_DISTANCE = 1000f;

	private Vector3 _direction;
	private MapActiveObject _homingTarget;
	private float _damage;
	private DestroybleObject.Faction _faction;
	private float _explosionRange;
	private float _explosionForce;
	private float _speed;
	private DestroybleObject _sender;
	private Weapon.WeaponType _weaponType;
	private bool _sniperShot;
	private float _distance;

	public bool isActive
	{
		get { return gameObject.activeSelf; }
	}

	/// <summary>
	/// Starts (or re-aims) the bullet; sender and weapon type stay those of the last full launch.
	/// </summary>
	public void Launch(Vector3 position, Vector3 target, float damage, DestroybleObject.Faction faction, float explosionRange, float explosionForce, float speed)
	{
		transform.position = position;
		_direction = (target - position).normalized;
		_homingTarget = null;
		_damage = damage;
		_faction = faction;
		_explosionRange = explosionRange;
		_explosionForce = explosionForce;
		_speed = speed;
		_distance = 0f;
		gameObject.SetActive(true);
	}

	internal void Launch(Vector3 position, Vector3 target, MapActiveObject homingTarget, float damage, DestroybleObject.Faction faction, float explosionRange, float explosionForce, float speed, DestroybleObject sender, Weapon.WeaponType weaponType, bool sniperShot)
	{
		Launch(position, target, damage, faction, explosionRange, explosionForce, speed);
		_homingTarget = homingTarget;
		_sender = sender;
		_weaponType = weaponType;
		_sniperShot = sniperShot;
	}

	private void FixedUpdate()
	{
		if (_homingTarget != null && _homingTarget.isActive)
		{
			_direction = (_homingTarget.center - transform.position).normalized;
		}
		float step = _speed * Time.fixedDeltaTime;
		RaycastHit hit;
		MapActiveObject owner = _sender as MapActiveObject;
		if (Physics.Raycast(transform.position, _direction, out hit, step, _HIT_MASK) && (owner == null || !owner.HasCollider(hit.collider)))
		{
			Explode(hit);
			return;
		}
		transform.position += _direction * step;
		_distance += step;
		if (_distance >= _MAX_DISTANCE)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Area damage only when nothing was hit directly, so the hit target is not damaged twice.
	/// </summary>
	private void Explode(RaycastHit hit)
	{
		bool direct = false;
		for (Transform t = hit.collider.transform; t != null; t = t.parent)
		{
			DestroybleObject target = t.GetComponent<DestroybleObject>();
			if (target != null)
			{
				if (target.faction != _faction)
				{
					target.Hit(_damage, hit.point, _direction, _sender, _weaponType, _sniperShot);
					direct = true;
				}
				break;
			}
		}
		if (_explosionRange > 0f)
		{
			ExplosionController.Show(ExplosionController.ExplosionType.Small, hit.point, direct ? 0f : _damage, _faction, _explosionRange, _explosionForce, _sender, _weaponType);
		}
		transform.position = hit.point;
		gameObject.SetActive(false);
	}
}
