/*
 * Equips a vehicle with the weapon cards on its skin and works out each slot's bullet speed,
 * damage and reload from the weapon's base stats and the bonuses. It then fires those weapons when
 * asked. Init must run first, because it builds the per-place dictionaries that the shot methods
 * index without checks, and only after it does LateUpdate start counting reload timers down.
 * ShotMachinegun, ShotSpecial and SpecialAction each refuse to act while their slot is reloading,
 * empty or the machine is inactive. Otherwise they launch bullets, explosions or a force field,
 * restart the slot's timer and play a sound. The static power-off helpers disable objects of
 * another faction within a radius.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class WeaponController : MonoBehaviour {
    public Sprite CameraCursor;

    /// <summary>
    /// Supplies the equipped card indices and, per place, the weapon model whose FirePoint is used
    /// as the muzzle.
    /// </summary>
    private TankSkinController _tankSkin;

    /// <summary>
    /// Owner of these weapons: its isActive gates every shot and its faction is passed to
    /// everything launched.
    /// </summary>
    private DestroybleObject _machine;

    /// <summary>
    /// Full reload time per place after bonuses; zero for places with no weapon.
    /// </summary>
    private Dictionary<Weapon.WeaponPlace, float> _shotDelay;

    /// <summary>
    /// Remaining reload per place: a slot may fire only when this is zero or less, a shot resets it
    /// to the full time, and LateUpdate lowers it every frame.
    /// </summary>
    private Dictionary<Weapon.WeaponPlace, float> _currentDelay;

    /// <summary>
    /// One instantiated muzzle effect per place, reused for every shot; a null value means the
    /// weapon has no effect. It is only created when null, so it survives later Init calls.
    /// </summary>
    private Dictionary<Weapon.WeaponPlace, GameObject> _shootEffect;

    /// <summary>
    /// For the Action slot these two values are reused: EMS takes speed as its radius and damage as
    /// its power-off duration, and the force field takes speed as its uniform scale.
    /// </summary>
    private Dictionary<Weapon.WeaponPlace, float> _weaponBulletSpeed;
    private Dictionary<Weapon.WeaponPlace, float> _weaponDamage;

    /// <summary>
    /// Null when set up through the overload that takes a targeting transform; cursor setup is then
    /// skipped and autotarget falls back to _targetingTransform.
    /// </summary>
    private FightUI _fightUi;

    /// <summary>
    /// Receives recoil in AfterShot; its position is also where SpecialAction plays its sound.
    /// </summary>
    private Rigidbody _machineRigidbody;

    /// <summary>
    /// Null in the targeting-transform overload, which skips the auto-target flag handling.
    /// </summary>
    private TankCameraControll _cameraControll;

    private Tween _actionTween;

    private bool _actionStateBool;

    /// <summary>
    /// Laser bullet kept between shots so it can be relaunched while still active instead of
    /// spawning a new one.
    /// </summary>
    private BulletBase _activeBullet;

    /// <summary>
    /// Only set by the first Init overload; ShotSpecial uses it to pick an autotarget when there is
    /// no fight UI.
    /// </summary>
    private Transform _targetingTransform;

    //	LateUpdate all works only after initializing
    private bool _initialized = false;

    /// <summary>
    /// Every enum value, where index i holds the value whose underlying number is i. Init's stat
    /// loop and LateUpdate both walk the dictionaries through this same index order.
    /// </summary>
    private Weapon.WeaponPlace[] _weaponPlaces;

    /// <summary>
    /// Has a key for every place, with a null value where nothing is equipped, so callers can index
    /// any place after Init.
    /// </summary>
    public Dictionary<Weapon.WeaponPlace, Weapon> CurrentWeapons { get; private set; }

    /// <summary>
    /// Returns the remaining reload as a fraction of the full reload, for example 0.5 when 1 of 2
    /// seconds is left. The fraction goes negative once the timer has run out, because LateUpdate
    /// keeps subtracting, and it is 1 for a place that has no entry or no weapon.
    /// </summary>
    public float ShotDelay(Weapon.WeaponPlace place) {
        if (this._currentDelay.ContainsKey(place) && this._shotDelay[place] > 0) {
            return this._currentDelay[place] / this._shotDelay[place];
        }
        return 1;
    }

    /// <summary>
    /// Overload for a vehicle with no fight UI or camera: stores the transform used for autotarget
    /// lookups, then delegates with null UI and camera.
    /// </summary>
    public void Init(Transform targetingTransform, DestroybleObject machine, TankSkinController tankSkin, BonusManager bonusManager) {
        this._targetingTransform = targetingTransform;
        this.Init(null, machine, null, tankSkin, bonusManager);
    }

    public void Init(FightUI fightUi, DestroybleObject machine, TankCameraControll cameraControl, TankSkinController tankSkin, BonusManager bonusManager) {
        this._fightUi = fightUi;
        this._machine = machine;
        this._tankSkin = tankSkin;
        // The machine must be non-null; its rigidbody is cached for recoil and sound position.
        this._machineRigidbody = this._machine.rigidbody;
        this._cameraControll = cameraControl;

        // Rebuilt on every call, so a second Init drops the earlier equipment before re-reading
        // the cards.
        this.CurrentWeapons = new Dictionary<Weapon.WeaponPlace, Weapon>();
        // The cast assumes the enum values run 0 to N-1 without gaps; with N members the array
        // holds value 0 at index 0 up to value N-1 at index N-1.
        this._weaponPlaces = new Weapon.WeaponPlace[System.Enum.GetValues(typeof(Weapon.WeaponPlace)).Length];
        for (int i = 0; i < System.Enum.GetValues(typeof(Weapon.WeaponPlace)).Length; i++) {
            this._weaponPlaces[i] = (Weapon.WeaponPlace)i;
        }

        for (int i = 0; i < this._weaponPlaces.Length; i++) {
            this.CurrentWeapons.Add(this._weaponPlaces[i], null);
        }

        // Each equipped index is looked up in CardList and non-weapon cards are skipped. Two
        // weapon cards for the same place leave the later one in that slot.
        for (int i = 0; i < this._tankSkin.EquipedCards.Count; i++) {
            Card card = CardList.Cards[this._tankSkin.EquipedCards[i]];

            if (card.Type != Card.CardType.Weapon)
                continue;

            this.CurrentWeapons[WeaponList.Items[card.WeaponType].Place] = WeaponList.Items[card.WeaponType];
        }

        // Cursors are only set for a player vehicle with a UI, and only where both the skin has a
        // model for the place and a weapon is equipped there.
        if (this._fightUi != null) {
            if (this._tankSkin.WeaponObject[Weapon.WeaponPlace.Machinegun] != null && this.CurrentWeapons[Weapon.WeaponPlace.Machinegun] != null)
                this._fightUi.SetWeaponCursor(this._tankSkin.WeaponObject[Weapon.WeaponPlace.Machinegun].FirePoint, this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].CursorIcon, new Color(0.2f, 1.0f, 0f, 0.772f), Weapon.WeaponPlace.Machinegun);
            if (this._tankSkin.WeaponObject[Weapon.WeaponPlace.SpecialGun] != null && this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun] != null)
                this._fightUi.SetWeaponCursor(this._tankSkin.WeaponObject[Weapon.WeaponPlace.SpecialGun].FirePoint, this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].CursorIcon, new Color(0.2f, 1.0f, 0f, 0.772f), Weapon.WeaponPlace.SpecialGun);
        }

        this._shotDelay = new Dictionary<Weapon.WeaponPlace, float>();
        this._currentDelay = new Dictionary<Weapon.WeaponPlace, float>();
        // Kept across Init calls, so a place that already has an entry keeps its old effect
        // instance.
        if (this._shootEffect == null) {
            this._shootEffect = new Dictionary<Weapon.WeaponPlace, GameObject>();
        }
        this._weaponBulletSpeed = new Dictionary<Weapon.WeaponPlace, float>();
        this._weaponDamage = new Dictionary<Weapon.WeaponPlace, float>();

        // Reset first so that any equipped weapon with AutoTargetDisable can turn it back on
        // inside the loop below.
        if (this._cameraControll != null) {
            this._cameraControll.AutoTargetDisable = false;
        }

        // Every place gets zero entries in all four stat dictionaries, so the shot methods and
        // LateUpdate can index any place without checking.
        for (int i = 0; i < this.CurrentWeapons.Count; i++) {
            this._weaponBulletSpeed.Add(this._weaponPlaces[i], 0);
            this._weaponDamage.Add(this._weaponPlaces[i], 0);
            this._shotDelay.Add(this._weaponPlaces[i], 0);
            this._currentDelay.Add(this._weaponPlaces[i], 0);
            if (this.CurrentWeapons[this._weaponPlaces[i]] != null) {
                // Each stat is the base value times a multiplier bonus; for example, base damage
                // 100 with a bonus of 1.2 gives 120.
                this._weaponBulletSpeed[this._weaponPlaces[i]] = this.CurrentWeapons[this._weaponPlaces[i]].BaseSpeed * bonusManager.GetBonus(Bonus.BonusType.Weapon_BulletSpeed, this._weaponPlaces[i]);
                this._weaponDamage[this._weaponPlaces[i]] = this.CurrentWeapons[this._weaponPlaces[i]].BaseDamage * bonusManager.GetBonus(Bonus.BonusType.Weapon_Damage, this._weaponPlaces[i]);
                this._shotDelay[this._weaponPlaces[i]] = this.CurrentWeapons[this._weaponPlaces[i]].ReloadSpeed * bonusManager.GetBonus(Bonus.BonusType.Weapon_Reload, this._weaponPlaces[i]);

                // The special gun also gets an additive technology bonus after the multiplication;
                // continuing the example, a technology damage bonus of 10 raises 120 to 130.
                if (this._weaponPlaces[i] == Weapon.WeaponPlace.SpecialGun) {
                    this._weaponDamage[this._weaponPlaces[i]] += bonusManager.GetTechnologyBonus(Bonus.BonusType.Weapon_Damage);
                    this._weaponBulletSpeed[this._weaponPlaces[i]] += bonusManager.GetTechnologyBonus(Bonus.BonusType.Weapon_BulletSpeed);
                    this._shotDelay[this._weaponPlaces[i]] += bonusManager.GetTechnologyBonus(Bonus.BonusType.Weapon_Reload);
                }

                if(this.CurrentWeapons[this._weaponPlaces[i]].AutoTargetDisable && this._cameraControll != null) {
                    this._cameraControll.AutoTargetDisable = true;
                }

                // The effect is instantiated once and hidden. It is parented to the fire point, or
                // to the weapon model if there is none, and aligned to its position and direction.
                if (!this._shootEffect.ContainsKey(this._weaponPlaces[i])) {
                    if (this.CurrentWeapons[this._weaponPlaces[i]].ShootEffect != null) {
                        this._shootEffect.Add(this._weaponPlaces[i], Instantiate(this.CurrentWeapons[this._weaponPlaces[i]].ShootEffect));
                        this._shootEffect[this._weaponPlaces[i]].SetActive(false);

                        // Without a model for the place the effect stays unparented, and
                        // ShootEffect then moves it to the given point on each shot.
                        if (this._tankSkin.WeaponObject[this._weaponPlaces[i]] != null) {
                            Transform shootPlace = null;
                            if (this._tankSkin.WeaponObject[this._weaponPlaces[i]].FirePoint != null) {
                                shootPlace = this._tankSkin.WeaponObject[this._weaponPlaces[i]].FirePoint;
                            } else {
                                shootPlace = this._tankSkin.WeaponObject[this._weaponPlaces[i]].transform;
                            }
                            this._shootEffect[this._weaponPlaces[i]].transform.parent = shootPlace;
                            this._shootEffect[this._weaponPlaces[i]].transform.position = shootPlace.position;
                            this._shootEffect[this._weaponPlaces[i]].transform.forward = shootPlace.forward;
                        }

                    } else {
                        this._shootEffect.Add(this._weaponPlaces[i], null);
                    }
                }
            }
        }


        this._actionStateBool = false;
        // From here LateUpdate starts lowering the reload timers.
        this._initialized = true;
    }

    /// <summary>
    /// bonusDamage multiplies the computed damage. The method returns silently while reloading,
    /// with no weapon or with an inactive machine, and it needs the skin to have a machine-gun
    /// model.
    /// </summary>
    public void ShotMachinegun(float bonusDamage = 1) {
        if (this._currentDelay[Weapon.WeaponPlace.Machinegun] > 0 || this.CurrentWeapons[Weapon.WeaponPlace.Machinegun] == null || !this._machine.isActive)
            return;


        Transform shotPoint = this._tankSkin.WeaponObject[Weapon.WeaponPlace.Machinegun].FirePoint;
        switch (this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].Type) {
            case Weapon.WeaponType.Shotgun:
                // Shotgun: nine pellets, one for each cell of a 3x3 grid of offsets.
                Vector2[] randomCircle = new Vector2[9] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(-1, 1), new Vector2(0, -1), new Vector2(1, -1), new Vector2(-1, -1) };
                // Roughly the distance the bullet covers in one physics step, times 1.3; for
                // example, speed 50 with a 0.02 step gives 1.3 units. Edge pellets start this far
                // ahead and corners twice as far, so the pellets are staggered in depth.
                float force = this._weaponBulletSpeed[Weapon.WeaponPlace.Machinegun] * Time.fixedDeltaTime * 1.3f;
                for (int i = 0; i < randomCircle.Length; i++) {
                    // The grid is shifted up one cell and scaled by 0.2, so the centre pellet
                    // starts 0.2 above the fire point; cell (1,-1) starts 0.2 to the right at
                    // fire-point height.
                    Vector3 shootPosition = randomCircle[i].x * shotPoint.right + (randomCircle[i].y + 1) * shotPoint.up;
                    shootPosition = shootPosition * 0.2f + shotPoint.position;

                    float randomOffsetX, randomOffsetY;
                    // The centre pellet deviates anywhere in a square. An edge pellet deviates at
                    // least as much along its own axis as across it, signed toward its side, so
                    // the spread fans outward.
                    if (randomCircle[i].x == 0 && randomCircle[i].y == 0) {
                        randomOffsetX = Random.Range(-1f, 1f);
                        randomOffsetY = Random.Range(-1f, 1f);
                    } else if (randomCircle[i].x == 0) {
                        randomOffsetX = Random.Range(-1f, 1f);
                        randomOffsetY = Random.Range(Mathf.Abs(randomOffsetX), 1f) * Mathf.Sign(randomCircle[i].y);
                        shootPosition += shotPoint.forward * force;
                    } else if (randomCircle[i].y == 0) {
                        randomOffsetY = Random.Range(-1f, 1f);
                        randomOffsetX = Random.Range(Mathf.Abs(randomOffsetY), 1f) * Mathf.Sign(randomCircle[i].x);
                        shootPosition += shotPoint.forward * force;
                    } else {
                        // A corner pellet is limited to its own quadrant; for example, x = 1 gives
                        // an X offset in 0..1 and x = -1 gives one in -1..0.
                        randomOffsetX = Random.Range(randomCircle[i].x == 1 ? 0f : -1f, randomCircle[i].x == -1 ? 0f : 1f);
                        randomOffsetY = Random.Range(randomCircle[i].y == 1 ? 0f : -1f, randomCircle[i].y == -1 ? 0f : 1f);
                        shootPosition += shotPoint.forward * force * 2;
                    }

                    // Offsets are scaled by 0.03, so the aim leans at most 0.03 units sideways per
                    // unit forward; the aim point lies 100 units along the bent direction.
                    Vector3 vector = randomOffsetX * 0.03f * shotPoint.right + randomOffsetY * 0.03f * shotPoint.up;

                    BulletController.Launch(this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].BulletsType, shootPosition, shootPosition + (shotPoint.forward + vector) * 100,
                        this._weaponDamage[Weapon.WeaponPlace.Machinegun] * bonusDamage, this._machine.faction, this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].ExplosionRange,
                        this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].ExplosionForce, this._weaponBulletSpeed[Weapon.WeaponPlace.Machinegun], this._machine, this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].Type);
                }
                break;
            case Weapon.WeaponType.Laser:
                // While the stored laser bullet is still active it is relaunched from the current
                // muzzle with fresh damage and aim; otherwise a new one is launched and kept.
                if (this._activeBullet != null && this._activeBullet.isActive) {
                    this._activeBullet.Launch(shotPoint.position, shotPoint.position + shotPoint.forward * 100, this._weaponDamage[Weapon.WeaponPlace.Machinegun] * bonusDamage, this._machine.faction, this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].ExplosionRange, this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].ExplosionForce, this._weaponBulletSpeed[Weapon.WeaponPlace.Machinegun]);
                } else {
                    this._activeBullet = BulletController.Launch(this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].BulletsType, shotPoint.position, shotPoint.position + shotPoint.forward * 100,
                        this._weaponDamage[Weapon.WeaponPlace.Machinegun] * bonusDamage, this._machine.faction, this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].ExplosionRange,
                        this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].ExplosionForce, this._weaponBulletSpeed[Weapon.WeaponPlace.Machinegun], this._machine, this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].Type);
                }
                break;
            default:
                BulletController.Launch(this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].BulletsType, shotPoint.position, shotPoint.position + shotPoint.forward * 100,
                    this._weaponDamage[Weapon.WeaponPlace.Machinegun] * bonusDamage, this._machine.faction, this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].ExplosionRange,
                    this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].ExplosionForce, this._weaponBulletSpeed[Weapon.WeaponPlace.Machinegun], this._machine, this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].Type);
                break;
        }


        // The reload restarts once per call, so all nine shotgun pellets count as one shot.
        this._currentDelay[Weapon.WeaponPlace.Machinegun] = this._shotDelay[Weapon.WeaponPlace.Machinegun];
        this.ShootEffect(Weapon.WeaponPlace.Machinegun, shotPoint);

        Dordevel.SoundManager.Play(this.CurrentWeapons[Weapon.WeaponPlace.Machinegun].ShootSounds, shotPoint.position);
    }

    /// <summary>
    /// sniperShot is only forwarded to BulletController, on every launch path.
    /// </summary>
    public void ShotSpecial(float bonusDamage = 1, bool sniperShot = false) {
        if (this._currentDelay[Weapon.WeaponPlace.SpecialGun] > 0 || this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun] == null || !this._machine.isActive)
            return;

        Transform shotPoint = this._tankSkin.WeaponObject[Weapon.WeaponPlace.SpecialGun].FirePoint;

        // For autotarget weapons, the player takes the UI's current target and others search from
        // the targeting transform. With no target the shot flies straight 100 units ahead.
        if (this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].Autotarget) {
            MapActiveObject target = null;
            if (this._fightUi != null) {
                target = this._fightUi.AutoTargetController.PlayerCurrentTarget;
            } else {
                target = AutoTargetController.CheckTargetByTransform(this._targetingTransform, this._machine.faction);
            }
            if (target != null) {
                BulletController.Launch(this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].BulletsType, shotPoint.position, target,
                    this._weaponDamage[Weapon.WeaponPlace.SpecialGun] * bonusDamage, this._machine.faction, this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].ExplosionRange,
                    this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].ExplosionForce, this._weaponBulletSpeed[Weapon.WeaponPlace.SpecialGun], this._machine, this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].Type, sniperShot);
            } else {
                BulletController.Launch(this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].BulletsType, shotPoint.position, shotPoint.position + shotPoint.forward * 100,
                this._weaponDamage[Weapon.WeaponPlace.SpecialGun] * bonusDamage, this._machine.faction, this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].ExplosionRange,
                this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].ExplosionForce, this._weaponBulletSpeed[Weapon.WeaponPlace.SpecialGun], this._machine, this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].Type, sniperShot);
            }
        } else {
            BulletController.Launch(this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].BulletsType, shotPoint.position, shotPoint.position + shotPoint.forward * 100,
                this._weaponDamage[Weapon.WeaponPlace.SpecialGun] * bonusDamage, this._machine.faction, this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].ExplosionRange,
                this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].ExplosionForce, this._weaponBulletSpeed[Weapon.WeaponPlace.SpecialGun], this._machine, this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].Type, sniperShot);
        }

        this._currentDelay[Weapon.WeaponPlace.SpecialGun] = this._shotDelay[Weapon.WeaponPlace.SpecialGun];
        this.ShootEffect(Weapon.WeaponPlace.SpecialGun, shotPoint);
        // Only the special gun applies recoil.
        this.AfterShot(shotPoint, this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun]);

        Dordevel.SoundManager.Play(this.CurrentWeapons[Weapon.WeaponPlace.SpecialGun].ShootSounds, shotPoint.position);
    }

    /// <summary>
    /// Uses the Action slot; a running tween is killed before any action starts.
    /// </summary>
    public void SpecialAction() {
        if (this._currentDelay[Weapon.WeaponPlace.Action] > 0 || this.CurrentWeapons[Weapon.WeaponPlace.Action] == null || !this._machine.isActive)
            return;

        if (this._actionTween != null) {
            this._actionTween.Kill(false);
        }

        switch (this.CurrentWeapons[Weapon.WeaponPlace.Action].Type) {
            case Weapon.WeaponType.EMS:
                // EMS centred on this object's transform, with radius and duration taken from the
                // Action slot's speed and damage.
                CheckPowerOff(transform.position, this._weaponBulletSpeed[Weapon.WeaponPlace.Action], this._weaponDamage[Weapon.WeaponPlace.Action], this._machine.faction);
                this.ShootEffect(Weapon.WeaponPlace.Action, transform);
                this._currentDelay[Weapon.WeaponPlace.Action] = this._shotDelay[Weapon.WeaponPlace.Action];
                break;
            // The stored effect is the force field itself and is hidden before Show. If the weapon
            // has no effect, no reload starts but the sound still plays.
            case Weapon.WeaponType.ForceField:
                if (this._shootEffect[Weapon.WeaponPlace.Action] != null) {
                    this._shootEffect[Weapon.WeaponPlace.Action].gameObject.SetActive(false);
                    this._shootEffect[Weapon.WeaponPlace.Action].GetComponent<ForceField>().Show(transform, this._weaponDamage[Weapon.WeaponPlace.Action], new Vector3(this._weaponBulletSpeed[Weapon.WeaponPlace.Action], this._weaponBulletSpeed[Weapon.WeaponPlace.Action], this._weaponBulletSpeed[Weapon.WeaponPlace.Action]));
                    this._currentDelay[Weapon.WeaponPlace.Action] = this._shotDelay[Weapon.WeaponPlace.Action];
                }
                break;
            // The strike fires from the machine-gun muzzle if the skin has one, else from the
            // special gun. It aborts, with no sound, while that gun reloads, and it also restarts
            // that gun's reload, so it costs a gun shot.
            case Weapon.WeaponType.AirStrike:
                Weapon.WeaponPlace place = this._tankSkin.WeaponObject[Weapon.WeaponPlace.Machinegun] != null ? Weapon.WeaponPlace.Machinegun : Weapon.WeaponPlace.SpecialGun;
                if (this._currentDelay[place] > 0) {
                    return;
                }

                Transform shootPoint = this._tankSkin.WeaponObject[place].FirePoint;
                BulletController.Launch(this.CurrentWeapons[Weapon.WeaponPlace.Action].BulletsType, shootPoint.position, shootPoint.position + shootPoint.forward * 100,
                    this._weaponDamage[Weapon.WeaponPlace.Action], this._machine.faction, this.CurrentWeapons[Weapon.WeaponPlace.Action].ExplosionRange,
                    this.CurrentWeapons[Weapon.WeaponPlace.Action].ExplosionForce, this._weaponBulletSpeed[Weapon.WeaponPlace.Action], this._machine, this.CurrentWeapons[Weapon.WeaponPlace.Action].Type);

                this._currentDelay[Weapon.WeaponPlace.Action] = this._shotDelay[Weapon.WeaponPlace.Action];
                this._currentDelay[place] = this._shotDelay[place];
                break;
            // Explodes at every active primary and secondary mission target, however far away,
            // using the Action slot's damage.
            case Weapon.WeaponType.RadarImpulse:
                for (int i = 0; i < GameController.instance.WorldMissionController.Targets.Length; i++) {
                    for (int j = 0; j < GameController.instance.WorldMissionController.Targets[i].Target.Length; j++) {
                        if (GameController.instance.WorldMissionController.Targets[i].Target[j].isActive) {
                            ExplosionController.Show(ExplosionController.ExplosionType.RadarImpulse, GameController.instance.WorldMissionController.Targets[i].Target[j].transform, this._weaponDamage[Weapon.WeaponPlace.Action], this._machine.faction);
                        }
                    }
                }
                for (int i = 0; i < GameController.instance.WorldMissionController.SecondaryTargets.Length; i++) {
                    for (int j = 0; j < GameController.instance.WorldMissionController.SecondaryTargets[i].Target.Length; j++) {
                        if (GameController.instance.WorldMissionController.SecondaryTargets[i].Target[j].isActive) {
                            ExplosionController.Show(ExplosionController.ExplosionType.RadarImpulse, GameController.instance.WorldMissionController.SecondaryTargets[i].Target[j].transform, this._weaponDamage[Weapon.WeaponPlace.Action], this._machine.faction);
                        }
                    }
                }
                this._currentDelay[Weapon.WeaponPlace.Action] = this._shotDelay[Weapon.WeaponPlace.Action];
                break;
        }

        // A type outside these four cases only plays the sound and starts no reload.
        Dordevel.SoundManager.Play(this.CurrentWeapons[Weapon.WeaponPlace.Action].ShootSounds, this._machineRigidbody.transform.position);
    }

    /// <summary>
    /// Runs over every building, every vehicle and the player machine.
    /// </summary>
    public static void CheckPowerOff(Vector3 point, float range, float duration, DestroybleObject.Faction faction) {
        for (int i = 0; i < WorldController.BuildingsList.Count; i++) {
            SingleCheckPowerOff(WorldController.BuildingsList[i], point, range, duration, faction);
        }
        for (int i = 0; i < WorldController.VehiclesList.Count; i++) {
            SingleCheckPowerOff(WorldController.VehiclesList[i], point, range, duration, faction);
        }
        SingleCheckPowerOff(WorldController.PlayerMachine, point, range, duration, faction);
    }

    public static void SingleCheckPowerOff(MapActiveObject target, Vector3 point, float range, float duration, DestroybleObject.Faction faction) {
        // Skipped only when both sides are Enemy or both are Friend; any other pairing is
        // affected.
        if ((target.faction == DestroybleObject.Faction.Enemy && faction == DestroybleObject.Faction.Enemy) || (target.faction == DestroybleObject.Faction.Friend && faction == DestroybleObject.Faction.Friend)) {
            return;
        }
        // Distance is measured from the target's center; with range 30, a target 25 away loses
        // power and one 31 away does not.
        if ((target.center - point).magnitude > range) {
            return;
        }

        target.SetPowerOff(duration);
    }

    /// <summary>
    /// Every place's timer keeps decreasing, even when idle, so timers go negative rather than
    /// stopping at zero.
    /// </summary>
    private void LateUpdate() {
        if (!this._initialized)
            return;

        float deltaTime = Time.deltaTime;
        for (int i = 0; i < this._currentDelay.Count; i++) {
            this._currentDelay[this._weaponPlaces[i]] -= deltaTime;
        }
    }

    /// <summary>
    /// Pushes the vehicle backwards along the muzzle direction: railgun and mortar hardest at
    /// 13,000,000, main gun at 5,000,000 and rockets at 2,500,000. Other types get no recoil.
    /// </summary>
    private void AfterShot(Transform shotPoint, Weapon weapon) {
        switch (weapon.Type) {
            case Weapon.WeaponType.Maingun:
                this._machineRigidbody.AddForce(shotPoint.forward * -1 * 5000000);
                break;
            case Weapon.WeaponType.Rocket:
            case Weapon.WeaponType.AutotargetRocket:
                this._machineRigidbody.AddForce(shotPoint.forward * -1 * 2500000);
                break;
            case Weapon.WeaponType.Railgun:
            case Weapon.WeaponType.Mortar:
                this._machineRigidbody.AddForce(shotPoint.forward * -1 * 13000000);
                break;
        }
    }

    /// <summary>
    /// Turning the effect off and on re-enables it, so components that start on enable play again.
    /// It is only moved when the point is not already its parent, for example the EMS's own
    /// transform.
    /// </summary>
    private void ShootEffect(Weapon.WeaponPlace place, Transform point) {
        GameObject effect = this._shootEffect[place];
        if (effect != null) {
            effect.SetActive(false);
            if (point != effect.transform.parent) {
                effect.transform.position = point.position;
                effect.transform.forward = point.forward;
            }
            effect.SetActive(true);
        }
    }
}
