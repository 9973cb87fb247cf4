using UnityEngine;

/// <summary>
/// Picks move targets for bots on the nav mesh inside the map border.
/// </summary>
public class StaticNavigation : MonoBehaviour
{
	private const int _TRIES = 10;

	public Transform Center;

	/// <summary>
	/// A point minDistance..maxDistance away, in a direction between a random one (koef 0) and
	/// the given one (koef 1); the map center when no try lands inside the border.
	/// </summary>
	public Vector3 GetFreePoint(Vector3 from, float minDistance, float maxDistance, Vector3 direction, float koef)
	{
		return Search(from, minDistance, maxDistance, direction, koef, false);
	}

	/// <summary>
	/// As GetFreePoint, blending between the direction turned 90 degrees to a random side and the
	/// direction, so the bot circles.
	/// </summary>
	public Vector3 GetRound(Vector3 from, float minDistance, float maxDistance, Vector3 direction, float koef)
	{
		return Search(from, minDistance, maxDistance, direction, koef, true);
	}

	private Vector3 Search(Vector3 from, float minDistance, float maxDistance, Vector3 direction, float koef, bool round)
	{
		direction.y = 0f;
		direction.Normalize();
		for (int i = 0; i < _TRIES; i++)
		{
			Vector3 start;
			if (round)
			{
				start = new Vector3(direction.z, 0f, -direction.x) * (Random.value < 0.5f ? 1f : -1f);
			}
			else
			{
				float angle = Random.Range(0f, 2f * Mathf.PI);
				start = new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle));
			}
			Vector3 candidate = from + Vector3.Lerp(start, direction, koef).normalized * Random.Range(minDistance, maxDistance);
			Vector3 point = RandomNavigation.GetPoint(from, candidate, 5f, 5f);
			if (RandomNavigation.CheckBorder(point))
			{
				return point;
			}
		}
		return Center.position;
	}
}
