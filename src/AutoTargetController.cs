using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's auto-aim: each physics step locks the nearest active target within the camera's
/// AUTO_TARGET_ANGLE of where the camera looks, seen from above, and aims at the point of it nearest
/// to the camera's line of sight at the target's height.
/// </summary>
public class AutoTargetController : MonoBehaviour
{
	private const float _BOT_TARGET_ANGLE = 10f;

	private TankCameraControll _camera;

	public MapActiveObject PlayerCurrentTarget { get; private set; }
	public Vector3 PlayerCurrentTargetOffset { get; private set; }

	public void Init(TankCameraControll camera)
	{
		_camera = camera;
		ResetTarget();
	}

	public void ResetTarget()
	{
		PlayerCurrentTarget = null;
		PlayerCurrentTargetOffset = Vector3.zero;
	}

	private void FixedUpdate()
	{
		if (_camera == null || _camera.AutoTargetDisable)
		{
			ResetTarget();
			return;
		}
		Vector3 origin = _camera.CameraTransform.position;
		Vector3 forward = _camera.forward;
		PlayerCurrentTarget = FindTarget(origin, forward, _camera.AUTO_TARGET_ANGLE, WorldController.PlayerTargets);
		if (PlayerCurrentTarget == null)
		{
			PlayerCurrentTargetOffset = Vector3.zero;
			return;
		}
		Vector3 center = PlayerCurrentTarget.center;
		origin.y = center.y;
		forward.y = 0f;
		forward.Normalize();
		Vector3 point = origin + forward * Vector3.Dot(center - origin, forward);
		Bounds bounds = PlayerCurrentTarget.bounds;
		point = new Vector3(
			Mathf.Clamp(point.x, bounds.min.x, bounds.max.x),
			Mathf.Clamp(point.y, bounds.min.y, bounds.max.y),
			Mathf.Clamp(point.z, bounds.min.z, bounds.max.z));
		PlayerCurrentTargetOffset = point - center;
	}

	/// <summary>
	/// The target seen along the targeting transform: the player's targets for a Friend shooter,
	/// the enemies' targets otherwise.
	/// </summary>
	public static MapActiveObject CheckTargetByTransform(Transform targetingTransform, DestroybleObject.Faction faction)
	{
		List<MapActiveObject> targets = faction == DestroybleObject.Faction.Friend ? WorldController.PlayerTargets : WorldController.EnemyTargets;
		return FindTarget(targetingTransform.position, targetingTransform.forward, _BOT_TARGET_ANGLE, targets);
	}

	private static MapActiveObject FindTarget(Vector3 origin, Vector3 forward, float angle, List<MapActiveObject> targets)
	{
		MapActiveObject result = null;
		float distance = float.MaxValue;
		for (int i = 0; i < targets.Count; i++)
		{
			if (!targets[i].isActive)
			{
				continue;
			}
			Vector3 toTarget = targets[i].center - origin;
			toTarget.y = 0f;
			if (Vector3.Angle(new Vector3(forward.x, 0f, forward.z), toTarget) <= angle && toTarget.magnitude < distance)
			{
				result = targets[i];
				distance = toTarget.magnitude;
			}
		}
		return result;
	}
}
