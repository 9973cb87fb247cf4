/*
 * Holds the play area as four corner transforms and a center in one static instance. CheckBorder
 * tests whether a point lies inside that quadrilateral on the XZ plane, and GetPoint picks a
 * random NavMesh position near a point. Awake turns each corner pair into line coefficients for
 * CheckBorder; after OnDestroy, CheckBorder returns false and center the origin.
 */
using UnityEngine;
using UnityEngine.AI;

public class RandomNavigation : MonoBehaviour
{
	private static RandomNavigation _instance;

	public static bool CheckBorder(Vector3 point)
	{
		if (_instance == null)
		{
			return false;
		}

		// Each edge is written as a·x + b·z + c = 0 from GetKoef: the left and right edges are solved
		// for x, the top and bottom edges for z.
		if (point.x > (-_instance._leftKoef.y * point.z - _instance._leftKoef.z) / _instance._leftKoef.x && point.x < (-_instance._rightKoef.y * point.z - _instance._rightKoef.z) / _instance._rightKoef.x && point.z < (-_instance._topKoef.x * point.x - _instance._topKoef.z) / _instance._topKoef.y && point.z > (-_instance._botKoef.x * point.x - _instance._botKoef.z) / _instance._botKoef.y)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Up to 10 tries, each shifting point by up to ±deltaDistance along the basePoint-to-point
	/// direction and ±deltaSide across it, then sampling the NavMesh within deltaDistance on area
	/// mask 1. If all fail, point comes back unchanged; when point equals basePoint, both
	/// directions normalize to zero.
	/// </summary>
	public static Vector3 GetPoint(Vector3 basePoint, Vector3 point, float deltaDistance, float deltaSide)
	{
		NavMeshHit hit;
		for (int i = 0; i < 10; i++)
		{
			float addDistance = Random.Range(-deltaDistance, deltaDistance);
			var localPoint = point - basePoint;
			localPoint += localPoint.normalized * addDistance;

			float side = Random.Range(-deltaSide, deltaSide);
			// The perpendicular of (x, z) is (z, -x), so the sideways offset is added to the radial one.
			localPoint += new Vector3(localPoint.z, 0f, -localPoint.x).normalized * side;

			if (NavMesh.SamplePosition(basePoint + localPoint, out hit, deltaDistance, 1))
			{
				return hit.position;
			}
		}

		return point;
	}

	public static Vector3 center
	{
		get { return _instance == null ? Vector3.zero : _instance.Center.position; }
	}

	public Transform LeftTop;
	public Transform RightTop;
	public Transform LeftBot;
	public Transform RightBot;
	public Transform Center;

	private Vector3 _leftKoef;
	private Vector3 _rightKoef;
	private Vector3 _topKoef;
	private Vector3 _botKoef;
	private Vector3 _upOffset = new Vector3(0, 50, 0);

	private void Awake()
	{
		_instance = this;
		_leftKoef = GetKoef(LeftTop.position, LeftBot.position);
		_rightKoef = GetKoef(RightTop.position, RightBot.position);
		_topKoef = GetKoef(LeftTop.position, RightTop.position);
		_botKoef = GetKoef(LeftBot.position, RightBot.position);
	}

	/// <summary>
	/// Coefficients of the line through both points: (0, 0) and (0, 10) on x/z give a = -10, b = 0,
	/// c = 0, the line x = 0.
	/// </summary>
	private Vector3 GetKoef(Vector3 point, Vector3 point2)
	{
		Vector3 result = Vector3.zero;
		result.x = point.z - point2.z;
		result.y = point2.x - point.x;
		result.z = point.x * point2.z - point2.x * point.z;
		return result;
	}

	private void OnDestroy()
	{
		_instance = null;
	}
}
