// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, WheelCollider and JointSpring (Unity engine): world bounds and plain wheels.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>The Rigidbody on this object or its nearest parent; null for a static collider.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent)
				{
					var body = t.GetComponent<Rigidbody>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		/// <summary>World axis-aligned bounds.</summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>The box of the 8 transformed corners.</summary>
		public override Bounds bounds
		{
			get
			{
				var half = Vector3.Scale(transform.lossyScale, size) * 0.5f;
				var rotation = transform.rotation;
				var ax = rotation * new Vector3(half.x, 0f, 0f);
				var ay = rotation * new Vector3(0f, half.y, 0f);
				var az = rotation * new Vector3(0f, 0f, half.z);
				var extents = new Vector3(
					Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
					Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
					Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
				return new Bounds(transform.TransformPoint(center), extents * 2f);
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		public override Bounds bounds
		{
			get
			{
				var scale = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * (r * 2f));
			}
		}
	}

	public struct JointSpring
	{
		public float spring;
	}

	/// <summary>
	/// Only holds its body up: the ground is found straight below the wheel centre (its transform
	/// position) by Physics.Step; it takes no part in raycasts, collisions or triggers.
	/// </summary>
	public class WheelCollider : Collider
	{
		bool _grounded;
		float _groundY;

		public float radius { get; set; } = 0.5f;
		public float suspensionDistance { get; set; } = 0.3f;
		public JointSpring suspensionSpring { get; set; } = new JointSpring { spring = 35000f };
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }

		public bool isGrounded
		{
			get { return _grounded; }
		}

		/// <summary>The wheel centre resting on the ground (fully extended when in the air) and the body's rotation.</summary>
		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = transform.position;
			if (_grounded)
				pos.y = _groundY + radius;
			else
				pos.y -= suspensionDistance;
			var body = attachedRigidbody;
			quat = body != null ? body.transform.rotation : transform.rotation;
		}

		/// <summary>Distance from the wheel centre down to the ground at rest: a soft spring sags fully, a normal one by half.</summary>
		internal float RestGap
		{
			get { return radius + suspensionDistance * (suspensionSpring.spring < 1000f ? 0f : 0.5f); }
		}

		/// <summary>Finds the ground below and returns how far the centre sits above it; a disabled wheel is not grounded.</summary>
		internal float UpdateGround(Collider[] colliders, Transform body)
		{
			RaycastHit hit;
			var centre = transform.position;
			_grounded = Physics.Cast(colliders, centre, 0f, Vector3.down, out hit, radius + suspensionDistance, -1, body) && enabled;
			_groundY = hit.point.y;
			return centre.y - _groundY;
		}
	}
}
