// Stand-in for UnityEngine.Bounds and UnityEngine.Ray (Unity engine): an axis-aligned box and a ray.
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Bounds, this stub has no extents property, no Encapsulate and no == operator.
	/// </summary>
	public struct Bounds
	{
		Vector3 _center;
		Vector3 _extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			_center = center;
			_extents = size * 0.5f;
		}

		public Vector3 center { get { return _center; } set { _center = value; } }
		public Vector3 size { get { return _extents * 2f; } set { _extents = value * 0.5f; } }
		/// <summary>
		/// Here min and max are read-only, unlike Unity, where setting one moves that corner and
		/// keeps the other.
		/// </summary>
		public Vector3 min { get { return _center - _extents; } }
		public Vector3 max { get { return _center + _extents; } }

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public bool Intersects(Bounds other)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			Vector3 otherLo = other.min;
			Vector3 otherHi = other.max;
			return lo.x <= otherHi.x && hi.x >= otherLo.x && lo.y <= otherHi.y && hi.y >= otherLo.y && lo.z <= otherHi.z && hi.z >= otherLo.z;
		}

		/// <summary>Grows the size by amount on each axis.</summary>
		public void Expand(float amount)
		{
			_extents += new Vector3(amount, amount, amount) * 0.5f;
		}

		/// <summary>Slab test; distance is in world units along the ray, 0 when the origin is inside.</summary>
		public bool IntersectRay(Ray ray, out float distance)
		{
			Vector3 o = ray.origin;
			Vector3 d = ray.direction.normalized;
			Vector3 lo = min;
			Vector3 hi = max;
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
				float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float loi = i == 0 ? lo.x : i == 1 ? lo.y : lo.z;
				float hii = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
				if (di == 0f)
				{
					if (oi < loi || oi > hii)
						return false;
					continue;
				}
				float t1 = (loi - oi) / di;
				float t2 = (hii - oi) / di;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			if (near > far || far < 0f)
				return false;
			distance = Mathf.Max(near, 0f);
			return true;
		}

		public override string ToString()
		{
			return "Center: " + _center + ", Extents: " + _extents;
		}
	}

	public struct Ray
	{
		Vector3 _origin;
		Vector3 _direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			_origin = origin;
			_direction = direction.normalized;
		}

		public Vector3 origin { get { return _origin; } set { _origin = value; } }
		public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }

		public Vector3 GetPoint(float distance)
		{
			return _origin + _direction * distance;
		}
	}
}
