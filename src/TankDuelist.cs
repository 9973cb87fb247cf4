/*
 * Drives an AI tank opponent each frame through LateUpdate. It produces gas, steer and brake
 * inputs, which TankController reads through the MoveDirection delegate passed in ReInit, and
 * fires the main gun or the machine gun through WeaponController. Init must run once before
 * ReInit, because ReInit uses the controller and bonus manager that Init sets; ReInit then resets
 * all per-round state and lets the tank move one second later. Each frame the bot refreshes its
 * target, aims with scatter scaled by difficulty, now and then picks a DuelistBehavior from the
 * health balance, turns that behavior into a move target and follows a NavMesh path to it.
 * LockMind can freeze both the behavior choice and targeting.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;
using DG.Tweening;

public class TankDuelist : MonoBehaviour, IVehicleControl
{
    public enum DuelistBehavior
    {
        AggresiveAttack,
        SnipeShooting,
        SemiAttack,
        MoveAndAttack,
        MoveAround,
        Stay,
        MoveFree,
        RandomyRun,
        FastRun,
        HealthRun
    }

    private TankPhysics _tankPhysics;
    private TankController _tankController;
    private TankSkinController _tankSkin;
    private WeaponController _weaponController;
    private BonusManager _bonusManager;

    private Transform _moveTarget;

    private Vector2 _inputVector;
    private float _brakeInput;
    private float _nearSpeedKoef;
    private float _normalSpeedKoef;
    private bool _stopped;

    /// <summary>
    /// These count down each frame; the behavior timer is also shortened whenever either tank's
    /// health changes, so taking or dealing damage brings the next re-evaluation forward.
    /// </summary>
    private float _checkAttackTargetTimer;
    private float _checkBehaviorTimer;
    private float _checkMoveTimer;
    private float _hitTime;
    /// <summary>
    /// Seconds since the target was last held. It stays 0 while a target exists, and its thresholds
    /// of 0.2, 1, 3 and 5 seconds gate the machine gun, firing, sniping and aiming.
    /// </summary>
    private float _lastTargetTime;

    private bool _initialized;
    private MapActiveObject _currentAttackTarget;
    private Vector3 _lastTargetPosition;

    private DuelistBehavior _behaviorState;
    private StaticNavigation _staticNavigation;

    private float _lastTargetHealth;
    private float _lastMyHealth;
    private float _mainShootDelay;
    /// <summary>
    /// Set when the main gun fires and cleared once the target's health moves by more than 0.01. If
    /// it stays set for 3 seconds, the bot switches to the machine gun for 3 seconds.
    /// </summary>
    private bool _shootHitCheck;
    private float _lastShootTimer;
    private float _machinegunTimer;
    /// <summary>
    /// The current aim offset, eased each frame toward _shootScatterNew, which is rerolled every
    /// second.
    /// </summary>
    private Vector3 _shootScatter;
    private Vector3 _shootScatterNew;
    private float _shootScatterTimer;

    public float SeekDistance = 500;
    public float AttackDistance = 250;
    /// <summary>
    /// Higher values shrink aim scatter and the snipe delay through (1 - Difficulty). Values above
    /// 0.8 or 0.9 also add random chances of AggresiveAttack.
    /// </summary>
    public float Difficulty = 0.8f;

    private float _frameTime;

    /// <summary>
    /// While set, LateUpdate skips CheckBehavior, so only LockMind or the HealthRun fallback change
    /// the behavior.
    /// </summary>
    private bool _lockedState;
    /// <summary>
    /// While set, GetAttackTarget is skipped and the target stays null, so firing stops one second
    /// after the lock.
    /// </summary>
    private bool _lockedShoot;
    
    private float _difficultyDamageCoef;

    /// <summary>
    /// Resets per-round AI state and must come after Init. Movement stays off through _stopped
    /// until StartAction runs one second later via a DOTween delayed call.
    /// </summary>
    public void ReInit()
    {
        _inputVector = Vector2.zero;

        // The lambda reads MoveDirection on each call, so the controller sees the inputs that Move
        // writes later.
        _tankController.Init(null, new TankPhysics.GetMoveDirection(() => { return this.MoveDirection; }), null, _bonusManager, BotDifficulty.Health);

        // Created once and reused across rounds, as a separate scene object whose position can be
        // set freely.
        if (_moveTarget == null) _moveTarget = new GameObject(gameObject.name + "_moveTarget").transform;

        _nearSpeedKoef = 1;
        _normalSpeedKoef = 0.7f;

        _checkAttackTargetTimer = 1;
        _checkBehaviorTimer = 0;

        _lastTargetHealth = 1;

        _currentAttackTarget = null;

        _mainShootDelay = 0.5f;

        // Starting in Stay with a behavior timer of 0 makes the first active LateUpdate call
        // CheckBehavior right away, unless the mind is locked.
        _behaviorState = DuelistBehavior.Stay;

        // The gear sign that the gasInput setter multiplies by.
        direction = 1;

        _lastMyHealth = 1;
        _shootScatterTimer = 1f;
        _shootScatter = Vector3.zero;
        _shootScatterNew = Vector3.zero;

        _stopped = true;

        _hitTime = 1;

        _shootHitCheck = false;
        _lastShootTimer = 0;

        // A value of 5 counts as no recent sighting, so the turret starts out pointing straight
        // ahead.
        _lastTargetTime = 5;

        _checkMoveTimer = 1;

        _machinegunTimer = 0;

        _difficultyDamageCoef = BotDifficulty.Damage;

        DOVirtual.DelayedCall(1, StartAction);
    }

    /// <summary>
    /// Forces a behavior that CheckBehavior cannot replace until UnLockMind. With lockedShoot the
    /// current target is dropped and no new one is searched for.
    /// </summary>
    public void LockMind(DuelistBehavior state, bool lockedShoot)
    {
        _behaviorState = state;
        _lockedShoot = lockedShoot;
        _lockedState = true;
        if (lockedShoot)
        {
            _currentAttackTarget = null;
        }
    }

    public void UnLockMind()
    {
        _lockedState = false;
        _lockedShoot = false;
    }

    /// <summary>
    /// One-time setup guarded by _initialized, so later calls keep the first parameters. For
    /// players not loaded from the database it first ensures a matching skin card, then the
    /// equipped cards and the technologies looked up by name feed BonusManager.
    /// </summary>
    public void Init(PlayerParams playerParams, float difficulty, StaticNavigation navigation, bool isPlayerFromDatabase)
    {
        if (_initialized) return;

        _tankController = GetComponent<TankController>();
        
        if (!isPlayerFromDatabase)
        {
            GetSkinCard(playerParams);
        }

        _tankController.PlayerParams = playerParams;
        _tankController.Name = _tankController.PlayerParams.Name;
        _tankController.Type = DestroybleObject.ObjectType.Vechicle;

        var exp = DuelistExp.GetExp(_tankController.Name);
        _bonusManager = new BonusManager(_tankController.PlayerParams.EquipedCards, exp.Technologies);

        _tankPhysics = GetComponent<TankPhysics>();
        _weaponController = GetComponent<WeaponController>();
        _staticNavigation = navigation;
        _tankSkin = GetComponent<TankSkinController>();

        Difficulty = difficulty;

        _initialized = true;
    }

    /// <summary>
    /// Keeps the first equipped skin card whose value matches TankID and removes any mismatching
    /// skin cards found before it. If none matches, it appends a random matching skin from
    /// CardList, which needs at least one such card to exist.
    /// </summary>
    void GetSkinCard(PlayerParams player)
    {
        for(int c=0;c<player.EquipedCards.Count;c++)
        {
            if(CardList.Cards[player.EquipedCards[c]].Type == Card.CardType.Skin)
            {
                if (CardList.Cards[player.EquipedCards[c]].Value == player.TankID)
                {
                    return; // verify skin
                }
                else
                {
                    player.EquipedCards.RemoveAt(c);
                    // Steps back so that the card shifted into slot c by RemoveAt is checked as
                    // well.
                    c--;
                }
            }
        }

        List<int> skinCards = new List<int>();
        for (int c = 0; c < CardList.Cards.Count; c++)
        {
            if (CardList.Cards[c].Type == Card.CardType.Skin && CardList.Cards[c].Value == player.TankID)
            {
                skinCards.Add(c);
            }
        }

        player.EquipedCards.Add(skinCards[Random.Range(0, skinCards.Count)]);
    }

    /// <summary>
    /// Runs only while the tank is active, so all timers pause otherwise. The order matters: target
    /// and health are read before aiming, the behavior is chosen before the move target, and Move
    /// and Shoot act on this frame's results.
    /// </summary>
    void LateUpdate()
    {
        if (!_tankController.isActive) return;

        _frameTime = Time.deltaTime;
        _hitTime += _frameTime;
        _checkBehaviorTimer -= _frameTime;
        _checkMoveTimer -= _frameTime;
        _machinegunTimer -= _frameTime;

        speed = _tankController.rigidbody.velocity.magnitude;

        var moveDistance = (transform.position - _moveTarget.position).magnitude;
        // Coming within 20 units of the move target picks a new one at once. Stay is excluded
        // because its target is the bot's own position.
        if (moveDistance < 20 && _behaviorState != DuelistBehavior.Stay)
            CheckMoveTarget();

        _checkAttackTargetTimer -= _frameTime;
        // A found target is kept for one second before the next search. While nothing is found the
        // timer stays negative, so the search repeats every frame.
        if (!_lockedShoot && _checkAttackTargetTimer < 0)
        {
            _currentAttackTarget = GetAttackTarget();
            if (_currentAttackTarget != null)
            {
                _checkAttackTargetTimer = 1;
            }
        }

        if (_currentAttackTarget != null)
        {
            _lastTargetPosition = _currentAttackTarget.center;
            if (Mathf.Abs(_lastTargetHealth - _currentAttackTarget.health) > 0.005f)
            {
                // Each unit of health change takes 20 seconds off the behavior timer. For example,
                // a drop from 0.8 to 0.7 cuts 2 seconds.
                _checkBehaviorTimer -= Mathf.Abs(_lastTargetHealth - _currentAttackTarget.health) * 20;
            }

            if (_shootHitCheck && Mathf.Abs(_lastTargetHealth - _currentAttackTarget.health) > 0.01f)
                _shootHitCheck = false;

            _lastTargetHealth = _currentAttackTarget.health;
            _lastTargetTime = 0;
        }
        else
        {
            _lastTargetTime += _frameTime;
        }

        // The bot's own damage brings re-evaluation forward in the same way.
        if (Mathf.Abs(_lastMyHealth - _tankController.health) > 0.005f)
        {
            _checkBehaviorTimer -= Mathf.Abs(_lastMyHealth - _tankController.health) * 20;
        }
        _lastMyHealth = _tankController.health;

        _shootScatterTimer += _frameTime;
        if (_shootScatterTimer > 1)
        {
            // Rolls a new random offset each second, scaled by (1 - Difficulty). At Difficulty 0.8
            // it spans up to ±1.7 sideways and ±0.17 vertically.
            _shootScatterNew = new Vector3(Random.Range(-8.5f, 8.5f), Random.Range(-0.85f, 0.85f), Random.Range(-8.5f, 8.5f)) * (1 - Difficulty);
            _shootScatterTimer = 0;
        }
        // The lerp factor is the timer itself, which grows from 0 toward 1 over the second, so the
        // offset eases in.
        _shootScatter = Vector3.Lerp(_shootScatter, _shootScatterNew, _shootScatterTimer);

        // A main gun shot that changes no target health for over 3 seconds counts as a miss, and
        // Shoot then prefers the machine gun for 3 seconds.
        if (_shootHitCheck)
        {
            _lastShootTimer += _frameTime;
            if (_lastShootTimer > 3f)
            {
                _shootHitCheck = false;
                _machinegunTimer = 3;
            }
        }

        // Within 5 seconds of the last sighting the turret aims at the last known position plus
        // scatter, halved when sniping; after that it points 200 units straight ahead.
        if (_lastTargetTime < 5)
            _tankController.TargettingTransform.rotation = Quaternion.LookRotation(
                    _lastTargetPosition - _tankController.TargettingTransform.position + _shootScatter * (_behaviorState == DuelistBehavior.SnipeShooting ? 0.5f : 1),
                    transform.up);
        else
            _tankController.TargettingTransform.rotation = Quaternion.LookRotation(
                    transform.position + transform.forward * 200 - _tankController.TargettingTransform.position,
                    transform.up);


        if (!_lockedState && _checkBehaviorTimer < 0)
        {
            var lastState = _behaviorState;
            _behaviorState = CheckBehavior();
            // A changed behavior forces CheckMoveTarget this same frame.
            if (lastState != _behaviorState) _checkMoveTimer = 0;

            // Stay is rechecked after 2 seconds and other behaviors after 12, minus any cuts
            // driven by damage.
            if (_behaviorState != DuelistBehavior.Stay)
            {
                _checkBehaviorTimer = 12;
            }
            else
            {
                _checkBehaviorTimer = 2;
            }

            if (_behaviorState == DuelistBehavior.SnipeShooting)
            {
                // Sniping waits the special gun delay plus 0.1 s plus 3 × (1 - Difficulty), which
                // adds 0.7 s at Difficulty 0.8.
                _mainShootDelay = _weaponController.ShotDelay(Weapon.WeaponPlace.SpecialGun) + 0.1f + 3 * (1 - Difficulty);
            }
        }

        if (_checkMoveTimer <= 0)
            CheckMoveTarget();

        if (!_stopped)
            Move();

        // Firing is allowed only within 1 second of the last sighting. Otherwise the delay is held
        // at 0.5 s or more, so a target that is found again is not shot at once.
        if (_lastTargetTime <= 1)
        {
            _mainShootDelay -= _frameTime;
            if (_mainShootDelay <= 0)
                Shoot();
        }
        else
        {
            if (_mainShootDelay < 0.5f) _mainShootDelay = 0.5f;
        }
    }

    #region Move&Shooting

    /// <summary>
    /// Turns the move target into inputs. Sniping holds position and only steers toward the target.
    /// Other behaviors head for the second corner of a NavMesh path, which is the next waypoint
    /// after the start, and brake fully when the target is off the NavMesh or no path exists.
    /// </summary>
    private void Move()
    {
        var moveTarget = _moveTarget.position;


        if (_behaviorState == DuelistBehavior.SnipeShooting)
        {
            gasInput = 0;
            brakeInput = 1;

            steerInput = Vector3.Dot(transform.right, (moveTarget - transform.position).normalized);
            // Tripling the dot product makes the tank steer hard even at small angles; a dot of
            // 0.2 already gives 0.6.
            steerInput *= 3;
            if (steerInput > 1) steerInput = 1;

            return;
        }

        var hit = new NavMeshHit();
        // Snaps the target onto the NavMesh within 2 units; anything farther away counts as
        // unreachable.
        if (NavMesh.SamplePosition(moveTarget, out hit, 2f, NavMesh.AllAreas))
        {
            moveTarget = hit.position;
        }
        else
        {
            gasInput = 0;
            steerInput = 0;
            brakeInput = 1;
            return;
        }


        NavMeshPath path = new NavMeshPath();

        if (NavMesh.CalculatePath(transform.position, moveTarget, NavMesh.AllAreas, path) && path.corners.Length >= 2)
        {

        }
        else
        {
            gasInput = 0;
            steerInput = 0;
            brakeInput = 1;
            return;
        }

        var nearDistance = (transform.position - moveTarget).magnitude;
        if (nearDistance < 20)
        {
            // Slows down over the last 20 units: a distance of 15 gives 1, 9 gives 0.5, and 3 or
            // less gives 0.
            _nearSpeedKoef = (nearDistance - 3) / 12;
            if (_nearSpeedKoef < 0) _nearSpeedKoef = 0;
        }
        else
        {
            _nearSpeedKoef = 1;
        }

        // Gas follows how directly the tank faces the next corner, capped by the smaller of the
        // approach factor and the behavior speed factor.
        gasInput = Vector3.Dot(transform.forward, (path.corners[1] - transform.position).normalized) * Mathf.Min(_nearSpeedKoef, _normalSpeedKoef);

        steerInput = Vector3.Dot(transform.right, (path.corners[1] - transform.position).normalized);
        steerInput *= 2;
        if (steerInput > 1) steerInput = 1;

        // Setting brake after gas scales the stored y input by (1 - brake), which is gas again.
        // For example, gas 0.5 leaves y at 0.25 × direction.
        brakeInput = 1 - gasInput;
    }

    /// <summary>
    /// Picks a weapon from how well the aim lines up with each gun. The main gun fires when its dot
    /// product is above 0.98 (about 11 degrees) and either the machine gun pause is over or the bot
    /// is sniping; sniping shots deal 2.5 times the difficulty damage factor. Otherwise the machine
    /// gun fires when its own dot product is above 0.98, the target was seen within 0.2 s, and the
    /// main gun is paused or its dot product is below 0.8.
    /// </summary>
    private void Shoot()
    {
        var distance = (transform.position - _lastTargetPosition).magnitude;
        if (distance > AttackDistance) return;

        var forwardControl = Vector3.Dot(_tankController.TargettingTransform.forward, _tankSkin.MaingunPoint.forward);
        var backControl = Vector3.Dot(_tankController.TargettingTransform.forward, _tankSkin.MachinegunPoint.forward);

        if (forwardControl > 0.98f && (_machinegunTimer <= 0 || _behaviorState == DuelistBehavior.SnipeShooting))
        {
            _weaponController.ShotSpecial((_behaviorState == DuelistBehavior.SnipeShooting ? 2.5f : 1) * _difficultyDamageCoef,
                _behaviorState == DuelistBehavior.SnipeShooting);
            // Only the first shot of a series starts the miss timer, so repeated shots do not
            // extend it.
            if (!_shootHitCheck)
            {
                _shootHitCheck = true;
                _lastShootTimer = 0;
            }

            // Sniping restarts the delay. Other modes leave it at zero or below, so Shoot runs
            // every frame while the sighting is fresh.
            if(_behaviorState == DuelistBehavior.SnipeShooting)
            _mainShootDelay = _weaponController.ShotDelay(Weapon.WeaponPlace.SpecialGun) + 0.1f + 3*(1-Difficulty);
        }
        else if (forwardControl < 0.8f || _machinegunTimer > 0)
        {
            if (backControl > 0.98f && _lastTargetTime < 0.2f)
            {
                _weaponController.ShotMachinegun(_difficultyDamageCoef);
            }
        }
    }

    #endregion

    void StartAction()
    {
        _stopped = false;
    }

    /// <summary>
    /// Returns the closest visible active target within SeekDistance, or null if there is none. The
    /// Friend faction searches PlayerTargets; Enemy and any other faction search EnemyTargets.
    /// </summary>
    public MapActiveObject GetAttackTarget()
    {
        List<MapActiveObject> targetList;
        switch (_tankController.faction)
        {
            case DestroybleObject.Faction.Enemy:
                targetList = WorldController.EnemyTargets;
                break;
            case DestroybleObject.Faction.Friend:
                targetList = WorldController.PlayerTargets;
                break;
            default:
                targetList = WorldController.EnemyTargets;
                break;
        }

        MapActiveObject target = null;
        var distance = SeekDistance;

        for (int c = 0; c < targetList.Count; c++)
        {
            if (!targetList[c].isActive || targetList[c] == _tankController) continue;
            var targetDirection = targetList[c].center - _tankController.center;
            if (targetDirection.magnitude < SeekDistance)
            {
                RaycastHit hit;
                // Visibility is tested with a ray on layers 0, 8, 11 and 14. If the first ray,
                // cast from the center, misses the target's colliders, a second ray starting 5
                // units toward the target is tried.
                if ((Physics.Raycast(_tankController.center, targetDirection, out hit, SeekDistance, (1 << 0) | (1 << 8) | (1 << 11) | (1 << 14)) && targetList[c].HasCollider(hit.collider))
                    || Physics.Raycast(_tankController.center + targetDirection.normalized * 5, targetDirection, out hit, SeekDistance, (1 << 0) | (1 << 8) | (1 << 11) | (1 << 14)))
                {
                    // Keeps the candidate with the shortest hit distance. The distance starts at
                    // SeekDistance, so a hit beyond it never wins.
                    if (targetList[c].HasCollider(hit.collider) && distance > hit.distance)
                    {
                        target = targetList[c];
                        distance = hit.distance;
                    }
                }
            }
        }

        return target;
    }

    public Vector3 RaycastFrontPositionWorld
    {
        get
        {
            return _tankController.FrontRaycast.position;
        }
    }

    public Vector3 RaycastFrontPositionLocal
    {
        get
        {
            return _tankController.FrontRaycast.localPosition;
        }
    }

    /// <summary>
    /// Hides the inherited rigidbody member and returns the controller's body.
    /// </summary>
    public new Rigidbody rigidbody { get { return _tankController.rigidbody; } }

    /// <summary>
    /// Set to 1 by ReInit; the gasInput setter multiplies by it.
    /// </summary>
    public int direction { get; set; }

    public bool CanMove
    {
        get
        {
            return _tankController.isActive;
        }
    }

    public Vector3 forward
    {
        get
        {
            return transform.forward;
        }
    }

    public float speed { get; private set; }

    /// <summary>
    /// The getter reports magnitude only. The sign comes from direction and from brake scaling.
    /// </summary>
    public float gasInput
    {
        get
        {
            return Mathf.Abs(_inputVector.y);
        }

        set
        {
            _inputVector.y = value * direction;
        }
    }

    public float steerInput
    {
        get
        {
            return _inputVector.x;
        }

        set
        {
            _inputVector.x = value;
        }
    }

    public float brakeInput
    {
        get
        {
            return _brakeInput;
        }

        set
        {
            _brakeInput = value;
            // Braking scales the forward input down, and a brake of 1 zeroes it.
            _inputVector.y *= 1 - value;
        }
    }

    /// <summary>
    /// Fetches the controller lazily, so this property works before Init.
    /// </summary>
    public MapActiveObject MapActiveObject
    {
        get
        {
            if (_tankController == null)
            {
                _tankController = GetComponent<TankController>();
            }
            return _tankController;
        }
    }

    /// <summary>
    /// Read by TankController through the delegate set in ReInit: x is steer and y is signed gas.
    /// </summary>
    public Vector2 MoveDirection
    {
        get
        {
            return _inputVector;
        }
    }

    /// <summary>
    /// Balance score: own health minus the target's last known health, so 0.4 − 0.9 gives −0.5. A
    /// hit less than one second old, measured by _hitTime, subtracts up to 0.2 more.
    /// </summary>
    private float BehaviorCalculate()
    {
        float state = 0;

        state += _tankController.health;
        state -= _lastTargetHealth;
        if (_hitTime < 1) state -= (1 - _hitTime) / 5f;

        return state;
    }

    /// <summary>
    /// Maps the score to a behavior. Below −0.55, or with own health under 0.3 while the target's
    /// is above 0.3, the bot runs for health. From −0.55 to −0.2 it flees. Below 0.5 it mostly
    /// snipes a target held in the last 3 seconds, or roams. At 0.5 and above it attacks. A high
    /// Difficulty adds a random chance of AggresiveAttack: at 0.95 it is (0.95 − 0.9) × 3 = 15% in
    /// the health band.
    /// </summary>
    private DuelistBehavior CheckBehavior()
    {
        var koef = BehaviorCalculate();

        if (koef < -0.55f || (_tankController.health < 0.3f && _lastTargetHealth > 0.3f))
        {
            if (Difficulty > 0.9 && _currentAttackTarget != null && Random.value < (Difficulty - 0.9f) * 3)
            {
                return DuelistBehavior.AggresiveAttack;
            }
            else
            {
                return DuelistBehavior.HealthRun;
            }
        }
        else if (koef < -0.2f)
        {
            if (Difficulty > 0.8 && _currentAttackTarget != null && Random.value < (Difficulty - 0.8f) * 1.5f)
            {
                return DuelistBehavior.AggresiveAttack;
            }
            else
            {
                if (Random.value > 0.5f)
                {
                    return DuelistBehavior.FastRun;
                }
                else
                {
                    return DuelistBehavior.RandomyRun;
                }
            }
        }
        else if (koef < 0.2)
        {
            if (Difficulty > 0.8 && _currentAttackTarget != null && Random.value < (Difficulty - 0.8f) * 1.5f)
            {
                return DuelistBehavior.AggresiveAttack;
            }
            else if (Mathf.Abs(_tankController.health - _lastTargetHealth) > 0.15f && Random.value > 0.75f)
            {
                // Reached with a 25% chance when the health gap exceeds 0.15. For positive scores
                // the random comparison makes roaming less likely as koef grows. The roll then
                // splits into 38% MoveFree, 7% Stay and 55% MoveAround.
                if (koef <= 0 || Random.Range(koef, 0.3f) < Random.Range(0, 0.3f))
                {
                    float rnd = Random.value;
                    if (rnd < 0.38f)
                    {
                        return DuelistBehavior.MoveFree;
                    }
                    else if (rnd < 0.45f)
                    {
                        return DuelistBehavior.Stay;
                    }
                    else
                    {
                        return DuelistBehavior.MoveAround;
                    }
                }
            }
        }
        // Reached for every score of −0.2 or more that no branch above has returned for.
        if (koef < 0.5f)
        {
            if (_currentAttackTarget != null && _lastTargetTime < 3)
            {
                return DuelistBehavior.SnipeShooting;
            }
            else if (Difficulty > 0.8 && _currentAttackTarget != null && Random.value < (Difficulty - 0.8f) * 1.5f)
            {
                return DuelistBehavior.SnipeShooting;
            }
            else
            {
                return DuelistBehavior.MoveFree;
            }
        }
        else
        {
            return DuelistBehavior.AggresiveAttack;
        }
    }

    /// <summary>
    /// Sets _moveTarget for the current behavior and the time until the next refresh. The refresh
    /// is 1 second for Stay, attack and sniping, which track positions, and 10 seconds for runs and
    /// roams, though coming within 20 units refreshes sooner. Most branches also set the speed cap
    /// that Move uses.
    /// </summary>
    private void CheckMoveTarget()
    {
        switch (_behaviorState)
        {
            case DuelistBehavior.Stay:
                {
                    _moveTarget.position = transform.position;
                    _checkMoveTimer = 1;
                }
                break;
            case DuelistBehavior.AggresiveAttack:
                {
                    _normalSpeedKoef = 1f;
                    _moveTarget.position = _lastTargetPosition;
                    _checkMoveTimer = 1;
                }
                break;
            case DuelistBehavior.SnipeShooting:
                {
                    // Sniping uses this position only to steer toward, because Move returns before
                    // driving in this state.
                    _moveTarget.position = _lastTargetTime < 3 ? _lastTargetPosition : transform.position;
                    _checkMoveTimer = 1;
                }
                break;
            case DuelistBehavior.HealthRun:
                {
                    _normalSpeedKoef = 1f;
                    if (CollectableItemsController.ActiveItems.Count > 0)
                    {
                        List<Vector3> hp = new List<Vector3>();
                        for (int c = 0; c < CollectableItemsController.ActiveItems.Count; c++)
                            if (CollectableItemsController.ActiveItems[c].Type == CollectableItem.CollectableType.Health)
                                hp.Add(CollectableItemsController.ActiveItems[c].transform.position);

                        if (hp.Count > 0)
                        {
                            int nearIndex = 0;
                            var distance = (transform.position - hp[0]).magnitude;
                            for (int c = 0; c < hp.Count; c++)
                            {
                                var packDistance = (transform.position - hp[c]).magnitude;
                                // With a recent sighting, a pack's score is own distance minus the
                                // target's distance to it, which favors packs near the bot and far
                                // from the target.
                                if (_lastTargetTime < 5) packDistance -= (_lastTargetPosition - hp[c]).magnitude;
                                if (packDistance < distance)
                                {
                                    nearIndex = c;
                                    distance = packDistance;
                                }
                            }

                            _moveTarget.position = hp[nearIndex];
                            _checkMoveTimer = 10;
                        }
                        else
                        {
                            // Without any health pack the bot switches to FastRun and recomputes
                            // once; the FastRun branch does not recurse.
                            _behaviorState = DuelistBehavior.FastRun;
                            CheckMoveTarget();
                        }
                    }
                    else
                    {
                        _behaviorState = DuelistBehavior.FastRun;
                        CheckMoveTarget();
                    }
                }
                break;
            case DuelistBehavior.FastRun:
                {
                    _normalSpeedKoef = 1f;
                    Vector3 point;
                    // The flee direction points away from the target if it was seen within 5
                    // seconds, otherwise away from the navigation center.
                    if (_lastTargetTime < 5)
                    {
                        point = transform.position - _lastTargetPosition;
                    }
                    else
                    {
                        point = transform.position - _staticNavigation.Center.position;
                    }

                    // The same search as RandomyRun except for the last argument, 0.7 here against
                    // 0.55 there.
                    point = _staticNavigation.GetFreePoint(transform.position, 20, 80, point, 0.7f);
                    _moveTarget.position = point;
                    _checkMoveTimer = 10;
                    break;
                }
            case DuelistBehavior.RandomyRun:
                {
                    _normalSpeedKoef = 1f;
                    Vector3 point;
                    if (_lastTargetTime < 5)
                    {
                        point = transform.position - _lastTargetPosition;
                    }
                    else
                    {
                        point = transform.position - _staticNavigation.Center.position;
                    }

                    point = _staticNavigation.GetFreePoint(transform.position, 20, 80, point, 0.55f);
                    _moveTarget.position = point;
                    _checkMoveTimer = 10;
                    break;
                }
            case DuelistBehavior.MoveFree:
                {
                    _normalSpeedKoef = 0.75f;
                    // Roams from the current heading with a random last argument between 0.4 and
                    // 0.9.
                    _moveTarget.position = _staticNavigation.GetFreePoint(transform.position, 20, 80, transform.forward, Random.Range(0.4f, 0.9f));
                    _checkMoveTimer = 10;
                    break;
                }
            case DuelistBehavior.MoveAround:
                {
                    _normalSpeedKoef = 0.75f;
                    _moveTarget.position = _staticNavigation.GetRound(transform.position, 20, 200, transform.forward, 0.75f);
                    _checkMoveTimer = 10;
                    break;
                }
            // CheckBehavior never returns MoveAndAttack or SemiAttack, so only LockMind selects
            // them. The speed cap is 0.7 + 0.3 × Difficulty, which is 0.94 at Difficulty 0.8.
            case DuelistBehavior.MoveAndAttack:
                {
                    _normalSpeedKoef = 0.7f + 0.3f * Difficulty;
                    Vector3 point;
                    if (_lastTargetTime < 5)
                    {
                        // Points toward the target, the opposite of the flee cases.
                        point = _lastTargetPosition - transform.position;
                    }
                    else
                    {
                        point = _staticNavigation.Center.position - transform.position;
                    }

                    point = _staticNavigation.GetRound(transform.position, 20, 200, point, 0.65f);
                    _moveTarget.position = point;
                    _checkMoveTimer = 10;
                    break;
                }
            case DuelistBehavior.SemiAttack:
                {
                    _normalSpeedKoef = 0.7f + 0.3f * Difficulty;
                    Vector3 point;
                    if (_lastTargetTime < 5)
                    {
                        point = _lastTargetPosition - transform.position;
                    }
                    else
                    {
                        point = _staticNavigation.Center.position - transform.position;
                    }

                    point = _staticNavigation.GetFreePoint(transform.position, 20, 80, point, 0.4f);
                    _moveTarget.position = point;
                    _checkMoveTimer = 10;
                    break;
                }
            default:
                break;
        }
    }
}
