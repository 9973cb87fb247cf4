/*
 * Drives a tank's rigidbody each physics step from a 2D input, where y pushes along the hull and x
 * turns it, and feeds the same vector to the engine sounds, the player's direction arrows and both
 * track animations. The input comes from a delegate and is rotated into camera space when a camera
 * controller is given; while a move-to-point timer runs, the direction to a stored point replaces
 * it. Init must run first: it derives speeds from tank parameters and bonuses, zeroes the turret
 * and gun angles, sets up the tracks and sound, and only then lets FixedUpdate act. Each step the
 * turret aims at an auto-target, a point ahead of the hull or a point taken from a targeting
 * transform. DieExplosion and ResetDie detach and restore the turret and the wheel springs.
 */
using System;

using UnityEngine;
using Dordevel;

public class TankPhysics : MonoBehaviour {
    /// <summary>
    /// Returns the raw move input: x turns the hull and y drives it along its forward axis.
    /// </summary>
    public delegate Vector2 GetMoveDirection();

    public Rigidbody Rigidbody;
    public Transform RotatePoint;
    public WheelCollider[] Wheels;
    public TankTrack RightTrack;
    public TankTrack LeftTrack;
    public Transform Head;
    public Transform MainGunRotate;
    public Transform MachineGunRotate;	
    public BoneArrow MoveDirectionArrow;
    public BoneArrow MoveDirectionArrow2;
    public TankSoundManager Sound;

    GetMoveDirection _moveControll;
    TankCameraControll _cameraControll;
    TankSkinController _tankSkin;
    TankController _tankController;
    Transform _targetingTransform;

    /// <summary>
    /// Scales how far the tracks scroll from turning input alone, so in MoveTracks the tracks still
    /// run when the tank turns in place.
    /// </summary>
    public const float _TRACKMOVEKOEF = 0.09519978f;

    /// <summary>
    /// True while brake torque is on all wheels, so FixedUpdate only calls StopWheels when the
    /// state has to flip.
    /// </summary>
    bool _wheelsStoped;
    Vector3 _moveVelocity;
    Vector3 _headAngle;
    Vector3 _gunAngle;
    Vector3 _machinegunAngle;
    float _acceleration;
    float _maxSpeed;
    float _tankRotateSpeed;

    float _headRotateSpeedHorizontal;
    float _headRotateSpeedVertical;
    float _machinegunRotateSpeed;

    float _lastTargetTime;

    /// <summary>
    /// Target velocity set by RestoreVelocity, applied once by FixedUpdate while the flag below is
    /// set.
    /// </summary>
    Vector3 _restoreVelocity;
    bool _isRestoreVelocity;

    /// <summary>
    /// Seconds left during which FixedUpdate steers toward _moveToPointPosition instead of reading
    /// input.
    /// </summary>
    float _moveToPointTimer;
    Vector3 _moveToPointPosition;

    /// <summary>
    /// Pitch limits in degrees for the main gun, replaced by tank parameters in CalculateStats.
    /// </summary>
    private float _headMaxY = 5;
    private float _headMinY = -25;
    private float _maxAxisOffset = 2;

    bool _lastmoveForward;
    bool _initialized;

    float _frameTime;

    /// <summary>
    /// Wheel spring captured by the first ResetDie call and written back to every wheel on later
    /// calls.
    /// </summary>
    JointSpring _defaultWheelSpring;

    bool _defaultSpringGot;

    /// <summary>
    /// Turret local position saved by ResetDie, restored after DieExplosion has given the turret
    /// its own rigidbody.
    /// </summary>
    Vector3 _headBasePosition;

    /// <summary>
    /// Overload for tanks without a camera: it stores the transform HeadRotate takes aim points
    /// from and passes a null camera controller, so FixedUpdate uses the delegate's input without
    /// rotating it.
    /// </summary>
    public void Init(GetMoveDirection bodyMove, TankSkinController tankSkin, Transform targettingTransform, TankParams tankParams, BonusManager bonusManager) {
        _targetingTransform = targettingTransform;
        Init(bodyMove, null, tankSkin, tankParams, bonusManager);
    }

    public void Init(GetMoveDirection bodyMove, TankCameraControll cameraControll, TankSkinController tankSkin, TankParams tankParams, BonusManager bonusManager) {
        // Brakes start on; FixedUpdate releases them at the first forward or backward input that
        // does not oppose current motion.
        StopWheels(true);

        CalculateStats(tankParams, bonusManager);

        _moveControll = bodyMove;

        _cameraControll = cameraControll;

        Head.transform.localEulerAngles = Vector3.zero;
        MainGunRotate.localEulerAngles = Vector3.zero;
        MachineGunRotate.localEulerAngles = Vector3.zero;

        _headAngle = Head.transform.localEulerAngles;
        _gunAngle = MainGunRotate.localEulerAngles;
        _machinegunAngle = MachineGunRotate.localEulerAngles;
        // Fetched here because the Type check below and every FixedUpdate read it.
        _tankController = GetComponent<TankController>();
        Rigidbody = GetComponent<Rigidbody>();

        _tankSkin = tankSkin;

        _moveToPointTimer = 0;

        // Puts the center of mass at the rigidbody's own origin instead of the one Unity derives
        // from the colliders.
        Rigidbody.centerOfMass = Vector3.zero;

        _lastmoveForward = true;

        RightTrack.Init();
        LeftTrack.Init();

        // Only the current player's tank shows direction arrows; FixedUpdate calls Show and Hide
        // on them only for that type.
        if (_tankController.Type != DestroybleObject.ObjectType.CurrentPlayer)
        {
            if (MoveDirectionArrow != null)
                MoveDirectionArrow.gameObject.SetActive(false);
            if (MoveDirectionArrow2 != null)
                MoveDirectionArrow2.gameObject.SetActive(false);
        }

        Sound.Init();

        // Until this is set, FixedUpdate returns at once.
        _initialized = true;
    }

    void OnDestroy() {
        
    }

    /// <summary>
    /// Acceleration adds the technology bonus, then multiplies by the bonus factor clamped at zero;
    /// e.g. Acceleration 2, technology bonus 0.5 and factor 1.1 give 2.5 × 100000 × 1.1 = 275000.
    /// Max speed is multiplied first and the technology bonus is added after.
    /// </summary>
    void CalculateStats(TankParams tankParams, BonusManager bonusManager) {
        _acceleration = (tankParams.Acceleration + bonusManager.GetTechnologyBonus(Bonus.BonusType.Tank_Acceleration)) * 100000 * Utils.PositiveOrZero(
            bonusManager.GetBonus(Bonus.BonusType.Tank_Acceleration, Weapon.WeaponPlace.Machinegun));
        _maxSpeed = tankParams.MaxSpeed * Utils.PositiveOrZero(bonusManager.GetBonus(Bonus.BonusType.Tank_Speed, Weapon.WeaponPlace.Machinegun)) + bonusManager.GetTechnologyBonus(Bonus.BonusType.Tank_Speed);
        // The acceleration technology bonus also raises turning in proportion to MaxRotateSpeed /
        // Acceleration; e.g. 40 deg/s, acceleration 2 and bonus 0.5 give 40 + 0.5 × 20 = 50 deg/s,
        // kept in radians for RotateTowards.
        _tankRotateSpeed = (tankParams.MaxRotateSpeed + bonusManager.GetTechnologyBonus(Bonus.BonusType.Tank_Acceleration)*(tankParams.MaxRotateSpeed / tankParams.Acceleration)) * Mathf.Deg2Rad * Utils.PositiveOrZero(bonusManager.GetBonus(Bonus.BonusType.Tank_Acceleration, Weapon.WeaponPlace.Machinegun));

        _headRotateSpeedHorizontal = tankParams.HeadSpeedHorizontal * Utils.PositiveOrZero(bonusManager.GetBonus(Bonus.BonusType.Weapon_RotateSpeed, Weapon.WeaponPlace.SpecialGun));
        _headRotateSpeedVertical = tankParams.HeadSpeedVertical * Utils.PositiveOrZero(bonusManager.GetBonus(Bonus.BonusType.Weapon_RotateSpeed, Weapon.WeaponPlace.SpecialGun));
        _machinegunRotateSpeed = tankParams.MachinegunRotateSpeed * Utils.PositiveOrZero(bonusManager.GetBonus(Bonus.BonusType.Weapon_RotateSpeed, Weapon.WeaponPlace.Machinegun));

        _headMaxY = tankParams.HeadMaxY;
        _headMinY = tankParams.HeadMinY;
    }

    void FixedUpdate() {
        if (!_initialized)
            return;
        // An inactive tank brakes once, fades its engine sounds and skips movement, arrows and
        // aiming.
        if (!_tankController.isActive) {
            if (!_wheelsStoped)
                StopWheels(true);
            Sound.TurnOff();
            return;
        }

        _frameTime = Time.fixedDeltaTime;

        // The stored velocity is restored only once physics has slowed the body below it; e.g. 10
        // m/s saved at 0.8 is set back to 8 m/s on the first step under 8, then the flag clears.
        if (_isRestoreVelocity) {
            if (Rigidbody.velocity.magnitude < _restoreVelocity.magnitude) {
                Rigidbody.velocity = _restoreVelocity;
                _isRestoreVelocity = false;
            }
        }

        Vector2 moveVector = Vector2.zero;
        if (_moveToPointTimer <= 0) {
            if (_cameraControll == null) {
                if (_moveControll != null)
                    moveVector = _moveControll();
            } else {
                //update _move for body
                float cameraAngle = -_cameraControll.CameraRotate.localEulerAngles.y * Mathf.Deg2Rad;
                Vector2 v = _moveControll();
                moveVector = new Vector2(
                                v.x * Mathf.Cos(cameraAngle) - v.y * Mathf.Sin(cameraAngle),
                                v.x * Mathf.Sin(cameraAngle) + v.y * Mathf.Cos(cameraAngle)
                                );
                // Zoom halves both turning and driving input.
                if (_cameraControll.ZoomIsActive)
                    moveVector *= 0.5f;
            }
        } else {
            // The target direction is taken into hull space, so its sideways part steers the turn
            // and its forward part drives; the timer counts down by the fixed step.
            var dir = transform.InverseTransformDirection((_moveToPointPosition - transform.position).normalized);
            moveVector = new Vector2(dir.x, dir.z);
            _moveToPointTimer -= _frameTime;
        }


        Sound.Refresh(moveVector);

        if (_tankController.Type == DestroybleObject.ObjectType.CurrentPlayer)
        {
            // The first arrow points along the input and flips when reversing. The second appears
            // only while |y| is at most 0.3, scaled by act: y = 0 gives 1, y = 0.15 gives 0.5.
            if (moveVector.magnitude > 0.05f)
            {
                MoveDirectionArrow.Show(transform.position, transform.forward * (moveVector.y < 0 ? -1 : 1),
                    transform.forward * moveVector.y + transform.right * moveVector.x * (moveVector.y < 0 ? -1 : 1), true);

                if (Mathf.Abs(moveVector.y) > 0.3f)
                    MoveDirectionArrow2.Hide();
                else
                {
                    float act = (0.3f - Mathf.Abs(moveVector.y)) / 0.3f;
                    MoveDirectionArrow2.Show(transform.position, transform.forward * (moveVector.y < 0 ? 1 : -1),
                        (transform.forward * -1 * moveVector.y + transform.right * moveVector.x * (moveVector.y < 0 ? 1 : -1)) * act, true);
                }
            }
            else
            {
                MoveDirectionArrow.Hide();
                MoveDirectionArrow2.Hide();
            }
        }

        // Hysteresis on LockReturn: cleared once input exceeds 0.05, set again once it drops below
        // 0.05.
        if (_cameraControll != null) {
            if (_cameraControll.LockReturn) {
                if (moveVector.magnitude>0.05f)
                    _cameraControll.LockReturn = false;
            } else {
                if (moveVector.magnitude < 0.05f)
                    _cameraControll.LockReturn = true;
            }
        }

        float force = moveVector.y;

        //count constants
        int countGround = 0;
        // Counting stops at four grounded wheels, and the integer division by 4 then leaves 1 only
        // when at least four are grounded and 0 otherwise, which removes both drive force and
        // turning.
        for (int i = 0; i < Wheels.Length && countGround < 4; ++i) {
            if (Wheels[i].isGrounded)
                countGround++;
        }
        countGround /= 4;
        float scopeKoef = 1;
        // Zoom scales force and turning to 0.7.
        if (_cameraControll != null && _cameraControll.ZoomIsActive) {
            scopeKoef = 0.7f;
        }

        if (Mathf.Abs(force) > 0.05f) {
            // Force for this step: forward axis × input × acceleration × fixed step.
            _moveVelocity = transform.forward * force * _acceleration * _frameTime;

            // Input opposing motion faster than 1 m/s applies the brakes and adds no force, so the
            // tank slows before it reverses.
            bool movingAgainst = Rigidbody.velocity.magnitude > 1f &&
                Vector3.Dot(_moveVelocity.normalized, Rigidbody.velocity.normalized) < 0;
            if (movingAgainst) {
                if (!_wheelsStoped)
                    StopWheels(true);
            } else {
                if (_wheelsStoped)
                    StopWheels(false);

                // Force falls as speed rises: at rest the factor is 3, at max speed 2, and at
                // three times max speed it reaches 0.
                float koef = Rigidbody.velocity.magnitude / -_maxSpeed + 3f;
                if (koef < 0)
                    koef = 0;

                // Climbing cuts force: straight up gives 1 - 0.5 = 0.5, level gives 1, and
                // downhill values above 1 are clamped to 1.
                float koefMovingUp = 1 - Vector3.Dot(Vector3.up, _moveVelocity.normalized) * 0.5f;
                if (koefMovingUp < 0)
                    koefMovingUp = 0;
                else if (koefMovingUp > 1)
                    koefMovingUp = 1;

                _moveVelocity *= countGround;
                Rigidbody.AddForce(_moveVelocity * koef * koefMovingUp * scopeKoef);

                // Motor torque is set to the raw input value on every wheel.
                for (int i = 0; i < Wheels.Length; ++i)
                    Wheels[i].motorTorque = force;
            }
        } else {
            // With no drive input the tank brakes.
            if (!_wheelsStoped)
                StopWheels(true);
        }

        // RotateTowards turns forward toward right by at most x × rate × step radians, and a
        // negative x turns it away from right, to the left; a magnitude delta of 1 keeps the
        // vector's length, and countGround 0 stops turning in the air.
        Rigidbody.MoveRotation(Quaternion.LookRotation(Vector3.RotateTowards(transform.forward , transform.right, moveVector.x * _tankRotateSpeed * countGround * scopeKoef * _frameTime, 1), transform.up));

        HeadRotate();
        MoveTracks(moveVector);
    }

    /// <summary>
    /// Converts turning input plus actual forward speed into scroll amounts for each track, so the
    /// tracks follow the real motion rather than the requested one.
    /// </summary>
    void MoveTracks(Vector2 direction) {
        Vector2 dir = direction;

        Vector2 moveTracks = Vector2.zero;

        // The forward input is replaced by measured forward speed as a fraction of max speed; e.g.
        // 5 m/s forward with max 10 gives 0.5.
        dir.y = Vector3.Dot((Rigidbody.velocity) / _maxSpeed, this.Rigidbody.transform.forward);

        // Turning blends the tracks toward opposite directions; with x = 1 the left value becomes
        // 1 and the right -1 whatever the speed, and x = 0 leaves both at the speed fraction.
        if (dir.x >= 0) {
            moveTracks.x = Mathf.Lerp(dir.y, 1, dir.x);
            moveTracks.y = Mathf.Lerp(dir.y, -1, dir.x);
        } else {
            moveTracks.y = Mathf.Lerp(dir.y, 1, -dir.x);
            moveTracks.x = Mathf.Lerp(dir.y, -1, -dir.x);
        }
        // For example, turning in place with x = 1 and no speed gives trackSpeed -0.0952, so the
        // two tracks move by equal and opposite amounts.
        float trackSpeed = (Rigidbody.velocity.magnitude / -_maxSpeed) - (Mathf.Abs(dir.x) * _TRACKMOVEKOEF);
        LeftTrack.TrackMove(moveTracks.x * trackSpeed);
        RightTrack.TrackMove(moveTracks.y * trackSpeed);
    }

    /// <summary>
    /// While time is above zero, FixedUpdate steers toward point instead of reading input; the
    /// default point is the world origin.
    /// </summary>
    public void MoveToPoint(float time = 5, Vector3 point = default(Vector3)) {
        _moveToPointTimer = time;
        _moveToPointPosition = point;
    }

    /// <summary>
    /// Saves koef × current velocity for FixedUpdate to put back once the body slows below it.
    /// </summary>
    public void RestoreVelocity(float koef = 0.8f) {
        _isRestoreVelocity = true;
        _restoreVelocity = Rigidbody.velocity * koef;
    }

    /// <summary>
    /// Picks an aim point, keeps the turret aligned with the hull, limits the main gun's pitch
    /// change per step and clamps it, then turns the machine gun toward its own target.
    /// </summary>
    void HeadRotate() {
        Vector3 target;
        if (_cameraControll != null) {
            // For the player without an auto-target, the aim point lies 200 units ahead of the
            // tank center along the horizontal forward.
            if(WorldController.FightUi.AutoTargetController.PlayerCurrentTarget == null)
            {
                Vector3 dir = transform.forward;
                dir.y = 0;
                dir.Normalize();
                target = _tankController.center + dir * 200f;
            }
            else
                target = WorldController.FightUi.AutoTargetController.PlayerCurrentTarget.center + WorldController.FightUi.AutoTargetController.PlayerCurrentTargetOffset;
        } else {
            // Without a camera, the aim point comes from the targeting transform set by the first
            // Init overload.
            target = TankCameraControll.GetTargetPoint(_targetingTransform);
        }


        // чтобы вертикальное прицеливание было однозначно связано с наклоном камеры, надо чтобы башня была ровно направлена в направлении танка
        Vector3 headRotateTarget;
        if (_cameraControll != null && WorldController.FightUi.AutoTargetController.PlayerCurrentTarget != null) {
            Vector3 dir = transform.forward;
            dir.y = 0;
            dir.Normalize();
            headRotateTarget = _tankController.center + dir * 200f;
        }
        else
            headRotateTarget = target;

        // The turret is reset to the hull's rotation every step; only the gun pivots turn.
        Head.localEulerAngles = Vector3.zero;

        if (_tankSkin.WeaponObject[Weapon.WeaponPlace.SpecialGun] != null) {
            _gunAngle = Utils.NormolizedAngle(MainGunRotate.localEulerAngles);
            // The pivot turns parallel to the line from the fire point to the target, so the
            // barrel line passes through the target; this step may move up to three times the
            // vertical speed.
            MainGunRotate.rotation = Quaternion.RotateTowards(MainGunRotate.rotation, Quaternion.LookRotation(
                target + (MainGunRotate.position - _tankSkin.WeaponObject[Weapon.WeaponPlace.SpecialGun].FirePoint.position) - MainGunRotate.position,
                    Head.up), _headRotateSpeedVertical * 3 * _frameTime);

            _gunAngle = Utils.NormolizedAngle(MainGunRotate.localEulerAngles) - _gunAngle;

            // Pitch change above speed × step is cut back to that limit; e.g. a 6 degree change
            // with a 2 degree limit gives c = 3 and keeps 2 degrees. Yaw and roll changes are
            // subtracted in full, undoing them.
            var c = Mathf.Abs(_gunAngle.x) / (_headRotateSpeedVertical * _frameTime);
            if (c > 1)
                _gunAngle.x -= _gunAngle.x / c;
            else
                _gunAngle.x = 0;

            MainGunRotate.localEulerAngles -= _gunAngle;
            _gunAngle = Utils.NormolizedAngle(MainGunRotate.localEulerAngles);

            // Pitch is then clamped to the limits from the tank parameters.
            if (_gunAngle.x > _headMaxY) {
                _gunAngle.x = _headMaxY;
            } else if (_gunAngle.x < _headMinY) {
                _gunAngle.x = _headMinY;
            }
            MainGunRotate.localEulerAngles = _gunAngle;
        }

        if (_tankSkin.WeaponObject[Weapon.WeaponPlace.Machinegun] != null) {
            // The machine gun aims at a point taken from the main gun's fire point, or from the
            // gun pivot when there is no main gun.
            target = TankCameraControll.GetTargetPoint(_tankSkin.WeaponObject[Weapon.WeaponPlace.SpecialGun] != null ? _tankSkin.WeaponObject[Weapon.WeaponPlace.SpecialGun].FirePoint : MainGunRotate);
            MachineGunRotate.rotation = Quaternion.RotateTowards(MachineGunRotate.rotation,
                Quaternion.LookRotation(target + (MachineGunRotate.position - _tankSkin.WeaponObject[Weapon.WeaponPlace.Machinegun].FirePoint.position) - MachineGunRotate.position,
                    Head.up), _machinegunRotateSpeed * _frameTime);
        }
    }

    /// <summary>
    /// Applies 8000 brake torque to every wheel or releases it, and records the state.
    /// </summary>
    void StopWheels(bool val) {
        for (int i = 0; i < Wheels.Length; ++i)
            Wheels[i].brakeTorque = val ? 8000 : 0;
        _wheelsStoped = val;
    }

    /// <summary>
    /// Writes a quaternion by hand: each component whose axis value is nonzero becomes axis ×
    /// sin(angle/2), zero axis components keep old's value, and w becomes cos(angle/2); e.g. 90
    /// degrees about (0, 1, 0) gives y and w of about 0.707.
    /// </summary>
    public static Quaternion RotateAround(Quaternion old, float angle, Vector3 axis) {
        float radians = angle * Mathf.Deg2Rad;
        float fSinAngle = Mathf.Sin(radians / 2);
        float fCosAngle = Mathf.Cos(radians / 2);
        old.x = axis.x == 0 ? old.x : axis.x * fSinAngle;
        old.y = axis.y == 0 ? old.y : axis.y * fSinAngle;
        old.z = axis.z == 0 ? old.z : axis.z * fSinAngle;
        old.w = fCosAngle;
        return old;
    }

    public void DieExplosion() {
        var rb = Head.GetComponent<Rigidbody>();
        if (rb == null)
            rb = Head.gameObject.AddComponent<Rigidbody>();
        rb.mass = 2000;
        // The explosion point lies 1 to 1.5 units below the turret with a random sideways offset,
        // so the force throws the turret upward and aside.
        rb.AddExplosionForce(1000000f, Head.position - new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(1f, 1.5f), UnityEngine.Random.Range(-1f, 1f)), 10f);
        for (int i = 0; i < Wheels.Length; ++i) {
            // About 60% of wheels get a very soft spring, so the wrecked hull sags unevenly.
            if (UnityEngine.Random.value > 0.4f) {
                var newSpring = Wheels[i].suspensionSpring;
                newSpring.spring = 100f;
                Wheels[i].suspensionSpring = newSpring;
            }
        }
    }
    
    /// <summary>
    /// If the turret has a rigidbody from DieExplosion, it is removed and the turret returns to its
    /// saved position; otherwise the current position is saved. The first call only records the
    /// wheel spring, so it must run before any DieExplosion for the springs to be restored.
    /// </summary>
    public void ResetDie()
    {
        var rb = Head.GetComponent<Rigidbody>();
        if (rb != null)
        {
            Destroy(rb);
            Head.localPosition = _headBasePosition;
        }
        else
            _headBasePosition = Head.localPosition;

        if (!_defaultSpringGot)
        {
            _defaultWheelSpring = Wheels[0].suspensionSpring;
            _defaultSpringGot = true;
        }
        else
        {
            for (int i = 0; i < Wheels.Length; ++i) {
                Wheels[i].suspensionSpring = _defaultWheelSpring;
            }
        }
    }
}
