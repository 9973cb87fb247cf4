/*
 * Adds tank behaviour on top of MapActiveObject: health setup, ramming, recovery from being
 * overturned, pickups and world borders. Init sets health from tank parameters and bonuses, then
 * sets up physics, skin and weapons in one of two ways: camera-driven when a FightUI is given, or
 * driven by TargettingTransform otherwise. Collisions turn impulse into ramming damage for both
 * sides, and FixedUpdate damages a tank that stays upside down and rolls back one stuck on its
 * side. Each Hit passes through tutorial scaling, hit UI, sound, the death explosion, smoke and
 * fire, and OnHealthChange. Triggers handle pickups, borders and waypoints; ReturnFromBorder
 * steers the tank back while it is inside a return border.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dordevel;

public class TankController : MapActiveObject {

	#region Variables

	public Transform CameraPosition;
	public Transform CameraRotatePoint;

	public Transform TargettingTransform;

	public ParticleSystem Smoke;
	public ParticleSystem Fire;

	public Event<float> OnHealthChange;

	public Transform FrontRaycast;

	private TankPhysics _physics;
	private WeaponController _weapons;

	private bool _grounded;

	private ParticleSystem.MainModule _smokeMainModule;
	private ParticleSystem.MainModule _fireMainModule;

	private WorldBorder _returnFromBorder;
	private WorldBorder _leaveBorder;

	private Coroutine _returnFromBorderCoroutine;

	private FightUI _fightUI;

	/// <summary>
	/// Returns the main gun pivot when the special gun slot holds an object, and the head
	/// otherwise; the camera aims along this transform while zoomed.
	/// </summary>
	public Transform BinocularsTransform
	{
		get {
			if(_tankSkin.WeaponObject[Weapon.WeaponPlace.SpecialGun] != null) {
				return _physics.MainGunRotate;
			} else {
				return _physics.Head;
			}
		}
	}

	private TankSkinController _tankSkin;

	private float _tankRevertTimer;

	private TankCameraControll _cameraControll;

	#endregion

	/// <summary>
	/// MaxHealth is recomputed unless the tutorial is active for a non-player tank. It is base
	/// health times the tank health bonus plus the technology bonus, then scaled: 100 × 1.2 + 10 =
	/// 130, and with healthCoef 0.5 that gives 65. Death state is cleared before base.Init runs.
	/// </summary>
	public void Init(FightUI fightUi, TankPhysics.GetMoveDirection moveControl, TankCameraControll cameraControll, BonusManager bonusManager, float healthCoef = 1f)
	{

		if(!PolygonTutorial.isActive || Type == ObjectType.CurrentPlayer) {
			MaxHealth = TankParamsList.GetTank(PlayerParams.TankID).Health * bonusManager.GetBonus (Bonus.BonusType.Tank_Health, Weapon.WeaponPlace.Machinegun) + bonusManager.GetTechnologyBonus(Bonus.BonusType.Tank_Health);
			MaxHealth *= healthCoef;
		}
		_physics = GetComponent<TankPhysics>();
		_physics.ResetDie();

		base.Init();

		_fightUI = fightUi;

		_tankSkin = GetComponent<TankSkinController>();
		_tankSkin.Init(PlayerParams.EquipedCards, PlayerParams.TankID);

		_cameraControll = cameraControll;

		// A non-null fightUi picks the camera-driven overloads of the physics and weapon setup;
		// otherwise TargettingTransform is used for aiming.
		if(fightUi != null) {
			_physics.Init(moveControl, cameraControll, _tankSkin, TankParamsList.GetTank(PlayerParams.TankID), bonusManager);
		} else {
			_physics.Init(moveControl, _tankSkin, TargettingTransform, TankParamsList.GetTank(PlayerParams.TankID), bonusManager);
		}
		_physics.Rigidbody.velocity = Vector3.zero;

		_weapons = GetComponent<WeaponController>();
		if(_fightUI == null) {
			_weapons.Init(TargettingTransform, this, _tankSkin, bonusManager);
		} else {
			_weapons.Init (fightUi, this, cameraControll, _tankSkin, bonusManager);
		}

		_grounded = false;

		Smoke.gameObject.SetActive(false);
		// The main modules are cached so CheckSmoke can change start size and speed without
		// fetching them again.
		_smokeMainModule = Smoke.main;
		Fire.gameObject.SetActive(false);
		_fireMainModule = Fire.main;

		// Each Init creates a fresh event, which drops any listeners added earlier.
		OnHealthChange = new Event<float>();

		_returnFromBorder = null;
		// Stops a border-return coroutine still running from an earlier life of this tank.
		if(_returnFromBorderCoroutine != null) {
			StopCoroutine(_returnFromBorderCoroutine);
		}

		_tankRevertTimer = 0f;

	}

	void OnCollisionEnter(Collision collision)
	{
		if(WorldController.IsGroundCollider(collision.collider)) {
			_grounded = true;
			// Impact is impulse magnitude divided by 3000, and only the part above 20 hurts: an
			// impulse of 90000 gives 30, and (30 − 20) × 0.6 = 6 damage.
			float impact = collision.impulse.magnitude / 3000f;
			if(impact > 20f) {
				Hit((impact - 20f) * 0.6f, collision.contacts[0].point, collision.impulse, UnityEngine.Random.value > 0.5f ? "Taran01" : "Taran02", this);
			}
		} else {

			DestroybleObject obj = collision.gameObject.GetComponent<DestroybleObject>();

			if(obj != null) {

				float impact = collision.impulse.magnitude / 3000f;

				bool objectIsActive = false;

				// Only non-friendly objects without a rigidbody take ramming damage.
				// objectIsActive ends true only when the object was active before the ram and
				// inactive after it; the tank then gets 0.8 of the impulse pushed back and takes
				// 0.2 instead of 0.7 of the excess damage.
				if(obj.faction != DestroybleObject.Faction.Friend && obj.rigidbody == null) {

					objectIsActive = obj.isActive;

					if(Type == ObjectType.CurrentPlayer) {
						MapActiveObject targetObject;
						DestroyblePart part = obj as DestroyblePart;
						if(part != null) {
							targetObject = part.TargetObject as MapActiveObject;
						} else {
							targetObject = obj as MapActiveObject;
						}
						// The floating damage number is shown only for the player, and only while
						// the target still has health.
						if(targetObject != null && targetObject.health > 0f) {
							TargetDamage.Show(impact.ToString("F0"), collision.contacts[0].point, 1f);
						}
					}

					obj.Hit(impact, collision.contacts[0].point, collision.impulse * -1f, this, Weapon.WeaponType.Ram);

					objectIsActive = objectIsActive && !obj.isActive;

					if(objectIsActive) {
						_physics.Rigidbody.AddForce(collision.impulse * -0.8f, ForceMode.Impulse);
					}

				}

				if(impact > 20f) {
					Hit((impact - 20f) * (objectIsActive ? 0.2f : 0.7f), collision.contacts[0].point, collision.impulse, UnityEngine.Random.value > 0.5f ? "Taran01" : "Taran02", obj, Weapon.WeaponType.Ram);
				}

			} else {

				float impact = collision.impulse.magnitude / 3000f;

				if(impact > 20f) {
					Hit((impact - 20f) * 0.6f, collision.contacts[0].point, collision.impulse, UnityEngine.Random.value > 0.5f ? "Taran01" : "Taran02");
				}
			}

		}


	}

	void OnCollisionExit(Collision collision)
	{
		if(WorldController.IsGroundCollider(collision.collider)) {
			_grounded = false;
		}
	}

	void FixedUpdate()
	{
		// When the tank is upside down and either touching ground or not rising faster than 0.1, a
		// timer runs; after 1.5 seconds it takes 5 damage per second. The early return keeps the
		// timer from being reset below.
		if(transform.up.y < 0f) {
			if(_grounded || rigidbody.velocity.y < 0.1f) {
				if(Type == ObjectType.CurrentPlayer) {
					TankRecover.NeedHelp = true;
				}
				_tankRevertTimer += Time.fixedDeltaTime;

				if(_tankRevertTimer > 1.5f) {
					Hit(5f * Time.fixedDeltaTime, transform.position, Vector3.zero, String.Empty, this);
				}
				return;
			}
		}
		// When the tank is nearly on its side and moving slower than 1, a torque about the world z
		// axis, signed by transform.right.y, rolls it back.
		if(transform.up.y < 0.15f) {
			if(rigidbody.velocity.magnitude < 1f) {
				rigidbody.AddTorque(0f, 0f, 1000f * Mathf.Sign(transform.right.y));
			}
		}
		_tankRevertTimer = 0f;
	}

	public void Hit(float damage, Vector3 point, Vector3 direction, string hitSound, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
	{
		if(!isActive) {
			return;
		}

		// In the tutorial, player damage below 10000 is scaled by current health: 5 damage at
		// health 0.8 passes 0.4. Border kills use 1000000, so they pass unscaled.
		if(PolygonTutorial.isActive && Type == ObjectType.CurrentPlayer && damage < 10000f) {
			base.Hit(damage * 0.1f * health, point, direction, sender, weaponType, sniperShot);
		} else {
			base.Hit(damage, point, direction, sender, weaponType, sniperShot);
		}

		if(_fightUI != null) {
			_fightUI.HitWarning.ShowHitByDirection(direction.normalized);
		}

		if(hitSound != String.Empty) {

			SoundManager.Play(hitSound, point, false);

		}

		// Health is clamped at zero and the destroy explosion is shown at the tank's center,
		// credited to the sender.
		if(_health <= 0f) {

			_health = 0f;

			ExplosionController.Show(DestroyExplosion, center, 0f, faction, 0f, 0f, sender, weaponType);

		}

		CheckSmoke();

		if(OnHealthChange != null) {
			OnHealthChange.Invoke(health);
		}

	}

	/// <summary>
	/// Routes base-signature hits through the overload above with the default hit sound.
	/// </summary>
	public override void Hit(float damage, Vector3 point, Vector3 direction, DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
	{
		Hit(damage, point, direction, "TankHitAdditional", sender, weaponType, sniperShot);
	}

	protected override void Die(DestroybleObject sender = null, Weapon.WeaponType weaponType = Weapon.WeaponType.None, bool sniperShot = false)
	{
		base.Die(sender, weaponType, sniperShot);

		// Values below 0.25 drop money, values from 0.25 to 0.5 drop health, and anything higher
		// drops nothing. The item is thrown from 2 units up with a jittered upward velocity.
		float dropType = UnityEngine.Random.value;

		if(dropType < 0.5f) {
			CollectableItemsController.Show(dropType < 0.25f ? CollectableItem.CollectableType.Money : CollectableItem.CollectableType.Health, 
				transform.position + new Vector3(0f, 2f, 0f), 30f, true, 
				(Vector3.up + new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.3f, 0.3f))) * 10f);
		}

		// Leaving zoom on death sends the camera back to its mount.
		if(_cameraControll != null && _cameraControll.ZoomIsActive) {
			_cameraControll.ZoomAction();
		}

		_physics.DieExplosion();
	}

	private void CheckSmoke()
	{
		// Smoke starts below 0.65 health and fire below 0.3. At health 0.5 the smoke has size 1
		// and speed about 0.35; at health 0.2 the fire has size 0.7 and speed 0.6.
		if(health < 0.65f) {
			if(!Smoke.gameObject.activeSelf) {
				Smoke.gameObject.SetActive(true);
			}

			_smokeMainModule.startSize = (1f - health) * 2f;
			_smokeMainModule.startSpeed = 0.5f - health * 0.3077f;
		} else {
			if(Smoke.gameObject.activeSelf) {
				Smoke.gameObject.SetActive(false);
			}
		}
		if(health < 0.3f) {
			if(!Fire.gameObject.activeSelf) {
				Fire.gameObject.SetActive(true);
			}
			_fireMainModule.startSize = 1f - health * 1.5f;
			_fireMainModule.startSpeed = 0.8f - health;
		} else {
			if(Fire.gameObject.activeSelf) {
				Fire.gameObject.SetActive(false);
			}
		}
	}

	protected override void OnTriggerEnter(Collider collider)
	{
		if(!isActive) {
			return;
		}

		if(collider.gameObject.layer == 17) {

			CollectableItem item = collider.GetComponent<CollectableItem>();

			if(item != null) {

				switch(item.Type) {

				case CollectableItem.CollectableType.Health:

					// Pickup health is added to the raw value and capped at MaxHealth.
					_health += item.Value;

					if(_health > MaxHealth) {
						_health = MaxHealth;
					}

					CheckSmoke();
					if(OnHealthChange != null) {
						OnHealthChange.Invoke(health);
					}

					if(Type == ObjectType.CurrentPlayer) {
						PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.CollectHealth);
					}

					break;
				case CollectableItem.CollectableType.Money:

					if(Type == ObjectType.CurrentPlayer) {

						GameController.GameStatsCounter.Add(GameStatsCounter.StatType.MoneyGain, item.Value);
						PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.CollectCoin);

						Amplitude.Instance.logEvent("spawn_money", new Dictionary<string, object>() { 
							{ "type", "collect" }, { "value", item.Value }, { "remain", PlayerInfo.Get(PlayerInfo.Param.Money) } });
					}
					
					break;
				case CollectableItem.CollectableType.Diamond:

					if(Type == ObjectType.CurrentPlayer) {

						GameController.GameStatsCounter.Add(GameStatsCounter.StatType.PremiunMoneyGain, item.Value);
						PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.CollectDiamond);

						Amplitude.Instance.logEvent("spawn_crystal", new Dictionary<string, object>() { 
							{ "type", "collect" }, { "value", item.Value }, { "remain", PlayerInfo.Get(PlayerInfo.Param.PremiumMoney) } });

					}
					
					break;
				case CollectableItem.CollectableType.Fuel:
					
					if(Type == ObjectType.CurrentPlayer) {

						GameController.GameStatsCounter.Add(GameStatsCounter.StatType.FuelGain, item.Value);
						PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.CollectFuel);

						Amplitude.Instance.logEvent("spawn_fuel", new Dictionary<string, object>() { 
							{ "type", "collect" }, { "value", item.Value }, { "remain", PlayerInfo.Get(PlayerInfo.Param.Fuel) } });

					}
					
					break;
				}

				// The medal is shown for the player only; the sound and hiding apply to every tank
				// that collects an item.
				if(Type == ObjectType.CurrentPlayer) {
					FightMedals.Show(item.Type, item.Value.ToString("F0"));
				}

				SoundManager.Play("LevelResourcePickedUp", item.transform.position, false);
				
				item.Hide();
			}
		}

		// Death borders kill outright. Return borders restart the steering coroutine. Leave
		// borders, when a UI exists, show a 10-second warning whose callback kills the tank. The
		// return stops border triggers from falling through to the ram hit below.
		if(collider.gameObject.layer == 18) {

			WorldBorder border = collider.GetComponent<WorldBorder>();

			if(border != null) {

				switch(border.Type) {

				case WorldBorder.BorderType.Death:

					Hit(1000000f, transform.position, Vector3.zero, String.Empty);

					break;
				case WorldBorder.BorderType.Return:
					_returnFromBorder = border;

					if(_returnFromBorderCoroutine != null) {
						StopCoroutine(_returnFromBorderCoroutine);
					}

					_returnFromBorderCoroutine = StartCoroutine("ReturnFromBorder");

					break;
				case WorldBorder.BorderType.Leave:

					_leaveBorder = border;

					if(_fightUI != null) {
						_fightUI.WarningMessage.Show(Localizator.s("leavingTheZone"), 10f, delegate {
							Hit(1000000f, transform.position, Vector3.zero, String.Empty);
						});
					}

					break;
				}
				return;
			}
		}

		// Waypoint triggers are reported to the game controller and go no further.
		if(collider.gameObject.layer == 13) {

			GameController.ObjectInWaypoint(this, collider, true);
			return;

		}

		// Any other trigger holding a DestroybleObject takes 1 ramming damage in the direction of
		// the tank's velocity.
		DestroybleObject baseObject = collider.GetComponent<DestroybleObject>();
		if(baseObject != null) {
			baseObject.Hit(1f, collider.bounds.center, rigidbody.velocity, this, Weapon.WeaponType.Ram);
		}
	}

	/// <summary>
	/// Border exits are handled here and stop; every other exit goes to the base class.
	/// </summary>
	protected override void OnTriggerExit(Collider collider)
	{
		if(collider.gameObject.layer == 18) {

			WorldBorder worldBorder = collider.GetComponent<WorldBorder>();
			if(worldBorder != null) {

				_returnFromBorder = null;

				switch(worldBorder.Type) {

				case WorldBorder.BorderType.Return:

					if(worldBorder == _returnFromBorder) {
						_returnFromBorder = null;
					}

					break;
				case WorldBorder.BorderType.Leave:

					if(worldBorder == _leaveBorder) {
						_returnFromBorder = null;
						if(_fightUI  != null) {
							_fightUI.WarningMessage.Hide();
						}
					}

					break;
				}

			}

			return;
		}
		base.OnTriggerExit(collider);
	}

	/// <summary>
	/// While a return border is stored, the tank is steered toward its return point once a second.
	/// The loop ends once the stored border is cleared.
	/// </summary>
	private IEnumerator ReturnFromBorder()
	{
	
		WaitForSeconds delay = new WaitForSeconds(1f);
	
		while(_returnFromBorder != null) {
			_physics.MoveToPoint(2f, _returnFromBorder.ReturnPoint);

		    yield return delay;
		}
	
	}

}
