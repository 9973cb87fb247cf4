using DG.Tweening;
using UnityEngine;

namespace Dordevel.UI
{
	/// <summary>
	/// The hangar camera rig: holds the camera at CameraPoint and moves the point between preset positions.
	/// </summary>
	public class HungarCamera : MonoBehaviour
	{
		public enum CameraPositionType
		{
			Center, Top, Armor, Engine, MainGun, Tower, Track
		}

		const float MOVE_TIME = 0.5f;

		public Transform CameraPoint;
		/// <summary>
		/// One per CameraPositionType, in the enum's order.
		/// </summary>
		public Transform[] Positions;

		static HungarCamera _instance;

		Tween _moveTween;

		void Awake()
		{
			_instance = this;
		}

		void Start()
		{
			StaticController.PlaceCamera(CameraPoint);
			MovePosition(CameraPositionType.Center, 0f);
		}

		public static void MovePositionStatic(CameraPositionType type)
		{
			_instance.MovePosition(type, MOVE_TIME);
		}

		void MovePosition(CameraPositionType type, float time)
		{
			if (_moveTween != null)
			{
				_moveTween.Kill();
			}
			var target = Positions[(int)type];
			if (time <= 0f)
			{
				CameraPoint.position = target.position;
				CameraPoint.rotation = target.rotation;
				return;
			}
			var fromPosition = CameraPoint.position;
			var fromRotation = CameraPoint.rotation;
			_moveTween = DOTween.To(() => 0f, delegate(float t)
			{
				CameraPoint.position = Vector3.Lerp(fromPosition, target.position, t);
				CameraPoint.rotation = Quaternion.Slerp(fromRotation, target.rotation, t);
			}, 1f, time);
		}
	}
}
