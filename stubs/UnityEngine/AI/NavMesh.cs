// Stand-in for UnityEngine.AI.NavMesh, NavMeshHit and NavMeshPath (Unity engine): one flat walkable rectangle, straight paths.
namespace UnityEngine.AI
{
	public sealed class NavMesh
	{
		public const int AllAreas = -1;

		/// <summary>
		/// Set by the host: the top face of these bounds (y = max.y) is the walkable ground, all of
		/// area 0. Bounds of zero size mean no nav mesh.
		/// </summary>
		public static Bounds Walkable { get; set; }

		/// <summary>The nearest point of the walkable rectangle, when within maxDistance of the source.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit();
			if ((areaMask & 1) == 0 || Walkable.size == Vector3.zero)
				return false;
			var lo = Walkable.min;
			var hi = Walkable.max;
			var point = new Vector3(Mathf.Clamp(sourcePosition.x, lo.x, hi.x), hi.y, Mathf.Clamp(sourcePosition.z, lo.z, hi.z));
			if (Vector3.Distance(point, sourcePosition) > maxDistance)
				return false;
			hit.position = point;
			return true;
		}

		/// <summary>The straight path when both ends lie within 2 units of the mesh.</summary>
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			NavMeshHit start, end;
			if (SamplePosition(sourcePosition, out start, 2f, areaMask) && SamplePosition(targetPosition, out end, 2f, areaMask))
			{
				path._corners = new[] { start.position, end.position };
				return true;
			}
			path._corners = new Vector3[0];
			return false;
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}

	public sealed class NavMeshPath
	{
		internal Vector3[] _corners = new Vector3[0];

		public Vector3[] corners
		{
			get { return _corners; }
		}
	}
}
