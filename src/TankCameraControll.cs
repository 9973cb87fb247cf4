/*
 * Keeps a third-person camera rig trailing the tank and handles drag input and the binocular zoom.
 * Init ties the rig to the tank's rotate point and camera mount; after that, each FixedUpdate
 * eases the rig's position and rotation toward that point, pulls the camera in when geometry
 * blocks it, and rewrites the pitch of the rotation child. Drag events and the shooting button
 * turn screen deltas into a vector exposed as CameraDragVector. ZoomAction tweens the zoom value
 * between 1 and 3 with DOTween and moves the Unity camera between the mount and the rotation
 * child. Nothing runs in FixedUpdate until Init has set _initialized.
 */
using System;
using UnityEngine;

using UnityEngine.EventSystems;

using DG.Tweening;

public class TankCameraControll : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {

	#region Constants

	private const float _AUTOFOLLOWSPEED = 30f;

	private const float _RETURN_DELAY = 1.5f;

	private const int _DRAGMASSCOUNT = 5;

	private const float _CAMERABASEZOOM = 60f;

	private const int _CAMERA_RAYCAST_MASK = 18433;

	#endregion

	public AnimationCurve SensetiveCurva;

	public bool AutoTargetDisable;

	#region Variables

	private float DragIncrementKoef;

	public float SensetiveInputKoef = 300f;

	public float MAX_X = 25;

	public float MIN_X = -30;

	public float AUTO_TARGET_ANGLE = 10f;

	private float[] _dragMass = new float[_DRAGMASSCOUNT];

	public float MAX_DRAG_SPEED = 20f;

	public AnimationCurve ZoomCurva;

	private bool _lockReturn;

	private Transform _cameraTransform;
	private Transform _cameraRotation;

	private Transform _currentCamera;

	private Camera _camera;

	private TankController _mechController;

	private Transform _followTarget;

	private Vector3 _followSpeed;

	private Vector3 _cameraBasePosition;

	private float _cameraDistance;

	private AutoTargetController _autoTargetController;

	private Vector3 _lastDragSpeed;

	private int _dragMassIter;

	private float _dragMassSumm;

	private Vector3 _currentDragVector;

	private float _dragKoef;

	private bool _dragged;

	public AnimationCurve TestCurve;

	private Vector2 _pointerPosition;

	private Touch _currentTouch;

	private Vector3 _followPosition;

	private float _freezAngle;

	private float _cameraZoom;

	private float _returnTimer;

	private bool _lockAutoTarget;

	private bool _targetIsUp;

	private float _targetMiss;

	/// <summary>
	/// Field of view is the zoom curve sampled at the zoom value, times 60; a curve value of 0.5
	/// would give 30 degrees.
	/// </summary>
	public float CameraZoom {
		get {
			return _cameraZoom;
		}
		set {
			_cameraZoom = value;
			_camera.fieldOfView = ZoomCurva.Evaluate(_cameraZoom) * _CAMERABASEZOOM;
		}
	}

	public bool ZoomIsActive{ get; private set;}

	public Transform CameraTransform {
		get {
			return _currentCamera;
		}
	}

	public Transform CameraRotate {
		get {
			return _cameraRotation;
		}
	}

	public Vector3 forward {get {return _currentCamera.forward;}}

	/// <summary>
	/// Casts from the camera mount along its forward on the camera mask; returns the first hit
	/// point, or a point 1000 units ahead when nothing is hit.
	/// </summary>
	public Vector3 targetPoint {

		get {
			RaycastHit hit;
			float maxDistance = 1000f;

			if(Physics.Raycast(_currentCamera.position, _currentCamera.forward, out hit, maxDistance, _CAMERA_RAYCAST_MASK)) {
				maxDistance = hit.distance;
			}
		
			return _currentCamera.position + _currentCamera.forward * maxDistance;
		}

	}

	/// <summary>
	/// Setting true restarts the 1.5 second return delay; setting false leaves the timer as it is.
	/// </summary>
	public bool LockReturn 
	{
		get {
			return _lockReturn;
		}
		set {
			_lockReturn = value;
			if(_lockReturn){
				_returnTimer = _RETURN_DELAY;
			}
		}
	}

	public Camera Camera
	{
		get {
			return _camera;
		}
	}

	public bool isUse{ get; private set;}
	public bool OneFrameUse{ get; private set;}

	public Vector3 CameraDragVector
	{
		get {
			return _currentDragVector;
		}
	}

	private bool _initialized;

	#endregion

	private Sequence _zoomSequence;

	/// <summary>
	/// Call before FixedUpdate, Reset or ZoomAction, which use the transforms stored here. The rig
	/// is snapped to the follow target and the mount to the tank's CameraPosition first, so the
	/// recorded local offset and its length are the ones CollisionCheck later scales.
	/// </summary>
	public void Init(TankController mechController, AutoTargetController autoTargetController, Transform cameraTransform)
	{

		_autoTargetController = autoTargetController;
		_autoTargetController.ResetTarget();

		_mechController = mechController;

		_followTarget = _mechController.CameraRotatePoint;

		_cameraTransform = cameraTransform;
		_cameraRotation = _cameraTransform.GetChild(0);
		_cameraRotation.localEulerAngles = Vector3.zero;

		_camera = StaticController.Camera;
		_currentCamera = _camera.transform.parent;
	
		_followSpeed = Vector3.zero;

		_cameraTransform.position = _followTarget.position;
		_cameraTransform.eulerAngles = _followTarget.eulerAngles;

		_currentCamera.position = _mechController.CameraPosition.transform.position;
		_currentCamera.eulerAngles = _mechController.CameraPosition.transform.eulerAngles;

		_cameraBasePosition = _currentCamera.transform.localPosition;
		_cameraDistance = _cameraBasePosition.magnitude;

		_returnTimer = 0f;

		_targetMiss = 0f;

		isUse = false;
		OneFrameUse = false;

		_freezAngle = MAX_X;

		if (MissionData.Missions [StaticData.CurrentMission].Type == Mission.MissionType.Duel) {
			_camera.farClipPlane = 900f;
		} else {
			_camera.farClipPlane = 900f;
		}

		// A running zoom tween would keep writing CameraZoom after the reset below.
		if (_zoomSequence != null) {
			_zoomSequence.Kill();
		}
			
		CameraZoom = 1f;
		ZoomIsActive = false;

		DragIncrementKoef = 0f;

		_lockAutoTarget = true;

		// Auto-targeting stays locked for one second after each Init.
		DOVirtual.DelayedCall (1f, () => {
			_lockAutoTarget = false;
		});

		_targetIsUp = true;

		_initialized = true;

	}

	/// <summary>
	/// The follow point is computed first because FollowPosition and CollisionCheck both read it;
	/// the pitch clamp runs after rotation so it overrides the slerped pose.
	/// </summary>
	void FixedUpdate()
	{

		if(!_initialized) {
			return;
		}

		_followPosition = _followTarget.position;
		// When the target is upside down, the follow point is moved twice its local height against
		// its up vector; a local y of 1.2 shifts it 2.4 units.
		if(Vector3.Dot(_followTarget.up, Vector3.up) < 0f) {
			_followPosition -= _followTarget.up * _followTarget.localPosition.y * 2f;
		}

		FollowPosition();
		CollisionCheck();

		FollowRotation();

		ClampCameraRotate();

	}

	private void FollowPosition()
	{
		// Speed is half the previous step plus half the remaining gap. From rest with a 4-unit gap
		// the rig moves 2, then 2, then overshoots by 1 before settling.
		_followSpeed = _followSpeed / 2f + (_followPosition - _cameraTransform.position) / 2f;
		
		_cameraTransform.position += _followSpeed;
	}

	private void FollowRotation()
	{

		Vector3 forward = _cameraRotation.forward;
		Vector3 targetUp = _followTarget.up;

		float dotValue = Vector3.Dot(_followTarget.up, Vector3.up);

		// The 0.1 band on each side keeps the flag from flickering while the tank lies on its
		// side.
		if(_targetIsUp) {
			if(dotValue < -0.1f) {
				_targetIsUp = false;
			}
		} else {
			if(dotValue > 0.1f) {
				_targetIsUp = true;
			}
		}

		if(!_targetIsUp) {
			targetUp *= -1f;
		}

		// The blend rate is 15 per second, or 30 when zoomed; with a 0.02 fixed step the rig moves
		// 0.3 or 0.6 of the way each tick.
		_cameraTransform.rotation = Quaternion.Slerp(_cameraTransform.rotation, Quaternion.LookRotation(_followTarget.forward, targetUp), (ZoomIsActive ? 20f : 10f) * 1.5f * Time.fixedDeltaTime);
		
		if(ZoomIsActive) {
			// While zoomed, the camera itself also turns toward the tank's binoculars transform.
			_camera.transform.rotation = Quaternion.Slerp(_camera.transform.rotation, Quaternion.LookRotation(_mechController.BinocularsTransform.forward, targetUp), 15f * Time.fixedDeltaTime);
		}
		
	}

	/// <summary>
	/// Snaps everything back at once without tweens: rig pose, zoom value 1, the camera reparented
	/// to the mount with a zero local pose, and the zoom flag cleared.
	/// </summary>
	public void Reset()
	{
		if(_zoomSequence != null) {
			_zoomSequence.Kill();
		}

		_followSpeed = Vector3.zero;

		_cameraTransform.position = _followTarget.position;
		_cameraTransform.rotation = Quaternion.LookRotation(_followTarget.forward, _followTarget.up);

		CameraZoom = 1f;

		_camera.transform.parent = _currentCamera;
		_camera.transform.localPosition = Vector3.zero;
		_camera.transform.localEulerAngles = Vector3.zero;

		_autoTargetController.ResetTarget();

		ZoomIsActive = false;

		_cameraRotation.rotation = Quaternion.LookRotation(_followTarget.forward, _cameraTransform.up);

	}


	public void OnBeginDrag(PointerEventData eventData)
	{

		isUse = true;

		LockReturn = true;

		_autoTargetController.ResetTarget();

	}

	public void OnEndDrag(PointerEventData eventData)
	{

		isUse = false;

		LockReturn = false;

	}

	public void OnDrag(PointerEventData eventData)
	{
		// The vertical delta becomes pitch and the horizontal delta becomes yaw, divided by screen
		// width so the result does not depend on resolution: 10 pixels on a 1000-pixel screen at
		// 300 gives 3.
		_currentDragVector = new Vector3(-eventData.delta.y, eventData.delta.x, 0f) / Screen.width * SensetiveInputKoef;

		_dragged = true;
	}

	private void CollisionCheck()
	{
		RaycastHit hit;
		// A 0.1-radius sphere is cast from the follow point toward the camera. A hit at 2 of 5
		// units scales the base offset to 0.4, so the camera sits in front of the obstacle.
		if(Physics.SphereCast(_followPosition, 0.1f, _currentCamera.position - _followPosition, out hit, _cameraDistance, _CAMERA_RAYCAST_MASK)) {
			
			_currentCamera.localPosition = _cameraBasePosition * (hit.distance / _cameraDistance);
		
		} else {

			_currentCamera.localPosition = _cameraBasePosition;

		}
	}

	/// <summary>
	/// Pitch is overwritten every tick and yaw and roll are kept. When the camera looks downward,
	/// pitch drops by half that downward angle: 20 degrees down with MAX_X 25 gives 15.
	/// </summary>
	private void ClampCameraRotate()
	{

		Vector3 rotate = _cameraRotation.localEulerAngles;

		Vector3 camForward = _currentCamera.forward;

		if(camForward.y < 0f) {
			camForward.y = 0f;

			float shortRotation = Vector3.Angle(_currentCamera.forward, camForward);

			_freezAngle = MAX_X - shortRotation / 2f;

		} else {
			_freezAngle = MAX_X;
		}
		
		rotate.x = _freezAngle;

		_cameraRotation.localEulerAngles = rotate;

	}

	/// <summary>
	/// Same cast as targetPoint, but from any transform.
	/// </summary>
	public static Vector3 GetTargetPoint(Transform targetingTransform)
	{
		RaycastHit hit;
		float maxDistance = 1000f;
		
		if(Physics.Raycast(targetingTransform.position, targetingTransform.forward, out hit, maxDistance, _CAMERA_RAYCAST_MASK)) {
			maxDistance = hit.distance;
		}
		
		return targetingTransform.position + targetingTransform.forward * maxDistance;
	}

	/// <summary>
	/// Uses the same mapping as OnDrag but feeds button movement, and also raises OneFrameUse.
	/// </summary>
	public void CorrectCameraByShootingButton(Vector2 correction)
	{
		_currentDragVector = new Vector3(-correction.y, correction.x, 0f) / Screen.width * SensetiveInputKoef;
		_dragged = true;

		OneFrameUse = true;
	}


	/// <summary>
	/// Toggles binocular zoom. The duration follows the remaining distance: from 3 back to 1 takes
	/// 1 second, and from 2 it takes 0.5. The flag flips when the call is made, not when the tween
	/// ends, so FollowRotation starts steering the camera at once.
	/// </summary>
	public void ZoomAction()
	{
		if(_zoomSequence != null) {
			_zoomSequence.Kill();
		}

		if(ZoomIsActive) {

			float zoomTime = (CameraZoom - 1f) / 2f;

			_zoomSequence = DOTween.Sequence();
			_zoomSequence.Append (
				DOTween.To (()=> {
					return CameraZoom;
				},
					x=> {
						CameraZoom = x;
					},
					1f,
					zoomTime
				)
			);

			// The camera is reparented before its local tweens start, so they move it to the new
			// parent's origin.
			_camera.transform.parent = _currentCamera;

			_zoomSequence.Join (
				_camera.transform.DOLocalMove(Vector3.zero, zoomTime)
			);

			_zoomSequence.Join (
				_camera.transform.DOLocalRotate(Vector3.zero, zoomTime)
			);
			

		} else {

			float zoomTime = (3f - CameraZoom) / 2f;

			_zoomSequence = DOTween.Sequence();
			_zoomSequence.Append (
				DOTween.To (()=> {
					return CameraZoom;
				},
					x=> {
						CameraZoom = x;
					},
					3f,
					zoomTime
				)
			);

			// Zooming in attaches the camera to the rotation child and tweens only its position;
			// the rotation is then driven by FollowRotation.
			_camera.transform.parent = _cameraRotation;

			_zoomSequence.Join (
				_camera.transform.DOLocalMove(Vector3.zero, zoomTime)
			);
		}

		ZoomIsActive = !ZoomIsActive;
		WorldController.FightUi.ShowBinoculars(ZoomIsActive);
	}

}
