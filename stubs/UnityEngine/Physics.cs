// Stand-in for UnityEngine.Physics, RaycastHit, Collision, ContactPoint and ForceMode (Unity engine): plain casts against bounds, bodies, wheels, collisions and triggers.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Physics
	{
		const float Skin = 0.01f;

		/// <summary>Unity's default angular drag of a Rigidbody.</summary>
		const float AngularDrag = 0.05f;

		/// <summary>Overlapping pairs of the last step.</summary>
		static List<Contact> _contacts = new List<Contact>();

		public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

		/// <summary>Nearest collider on the mask within maxDistance; colliders around the origin are skipped, triggers are hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast(Live(null), origin, 0f, direction, out hitInfo, maxDistance, layerMask, null);
		}

		/// <summary>As Raycast, against bounds grown by the radius.</summary>
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast(Live(null), origin, radius, direction, out hitInfo, maxDistance, layerMask, null);
		}

		/// <summary>When ground is given, looks for the ground under that body: triggers and the body's own hierarchy are skipped.</summary>
		internal static bool Cast(Collider[] colliders, Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, Transform ground)
		{
			hit = new RaycastHit();
			var ray = new Ray(origin, direction);
			bool found = false;
			foreach (var collider in colliders)
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0)
					continue;
				if (ground != null && (collider.isTrigger || IsUnder(collider.transform, ground)))
					continue;
				var bounds = collider.bounds;
				bounds.Expand(radius * 2f);
				float distance;
				if (bounds.Contains(origin) || !bounds.IntersectRay(ray, out distance) || distance > maxDistance || (found && distance >= hit.distance))
					continue;
				found = true;
				hit = new RaycastHit
				{
					point = ray.GetPoint(distance + radius),
					distance = distance,
					collider = collider
				};
			}
			return found;
		}

		static bool IsUnder(Transform transform, Transform root)
		{
			for (var t = transform; t != null; t = t.parent)
			{
				if (ReferenceEquals(t, root))
					return true;
			}
			return false;
		}

		/// <summary>Enabled colliders (wheels left out) of active objects; bodies of active objects go to the list.</summary>
		static Collider[] Live(List<Rigidbody> bodies)
		{
			var result = new List<Collider>();
			foreach (var go in Host.Objects)
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (var component in go._components)
				{
					var collider = component as Collider;
					if (collider != null && collider.enabled && !(collider is WheelCollider))
						result.Add(collider);
					else if (bodies != null && component is Rigidbody)
						bodies.Add((Rigidbody)component);
				}
			}
			return result.ToArray();
		}

		/// <summary>Moves the bodies, then resolves overlaps and sends the collision and trigger messages.</summary>
		internal static void Step(float dt)
		{
			var bodies = new List<Rigidbody>();
			var colliders = Live(bodies);
			foreach (var body in bodies)
				Move(body, colliders, dt);
			Touch(colliders);
		}

		/// <summary>
		/// Grounded wheels hold the body up at their rest height, stop sideways sliding and, when
		/// braking, take up to 10 m/s of horizontal speed per second.
		/// </summary>
		static void Move(Rigidbody body, Collider[] colliders, float dt)
		{
			int grounded = 0;
			float lift = 0f;
			bool braking = false;
			var t = body.transform;
			foreach (var wheel in body.GetComponentsInChildren<WheelCollider>(false))
			{
				float gap = wheel.UpdateGround(colliders, t);
				if (!wheel.isGrounded)
					continue;
				grounded++;
				lift += wheel.RestGap - gap;
				braking |= wheel.brakeTorque > 0f;
			}
			var force = body._force;
			var torque = body._torque;
			body._force = body._torque = Vector3.zero;
			if (body.isKinematic)
				return;
			var v = body.velocity;
			if (grounded > 0)
			{
				v.y = 0f;
				t.position += Vector3.up * (lift / grounded);
			}
			else
				v += gravity * dt;
			v += force / body.mass * dt;
			var w = body.angularVelocity + torque / body.mass * dt;
			if (grounded > 0)
			{
				var right = t.right;
				v -= right * Vector3.Dot(v, right);
				var flat = new Vector3(v.x, 0f, v.z);
				float speed = flat.magnitude;
				if (braking && speed > 0f)
					v -= flat * (Mathf.Min(speed, 10f * dt) / speed);
			}
			body.velocity = v * Mathf.Max(0f, 1f - body.drag * dt);
			body.angularVelocity = w * Mathf.Max(0f, 1f - AngularDrag * dt);
			t.position += body.velocity * dt;
			w = body.angularVelocity;
			if (w.sqrMagnitude > 0f)
				t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
		}

		static bool Moves(Rigidbody body)
		{
			return body != null && !body.isKinematic;
		}

		static float InverseMass(Rigidbody body)
		{
			return Moves(body) ? 1f / body.mass : 0f;
		}

		/// <summary>A pair already touching stays so while within a small skin, so resting contacts do not flicker.</summary>
		static void Touch(Collider[] colliders)
		{
			var current = new List<Contact>();
			for (int i = 0; i < colliders.Length; i++)
			{
				for (int j = i + 1; j < colliders.Length; j++)
				{
					var a = colliders[i];
					var b = colliders[j];
					var ra = a.attachedRigidbody;
					var rb = b.attachedRigidbody;
					bool trigger = a.isTrigger || b.isTrigger;
					if (ReferenceEquals(ra, rb) || (!trigger && !Moves(ra) && !Moves(rb)))
						continue;
					int old = Find(a, b);
					var bounds = a.bounds;
					if (old >= 0)
						bounds.Expand(Skin);
					if (!bounds.Intersects(b.bounds))
						continue;
					current.Add(new Contact { A = a, B = b, Trigger = trigger });
					if (old >= 0)
						_contacts[old] = null;
					if (trigger)
					{
						if (old < 0)
						{
							Send(a, "OnTriggerEnter", b);
							Send(b, "OnTriggerEnter", a);
						}
						continue;
					}
					Vector3 normal, point;
					float impulse = Resolve(a, b, ra, rb, out normal, out point);
					if (old < 0)
					{
						Send(a, "OnCollisionEnter", new Collision(b, normal * impulse, new[] { new ContactPoint(point) }));
						Send(b, "OnCollisionEnter", new Collision(a, normal * -impulse, new[] { new ContactPoint(point) }));
					}
				}
			}
			var ended = _contacts;
			_contacts = current;
			foreach (var contact in ended)
			{
				if (contact == null)
					continue;
				if (contact.Trigger)
				{
					Send(contact.A, "OnTriggerExit", contact.B);
					Send(contact.B, "OnTriggerExit", contact.A);
				}
				else
				{
					Send(contact.A, "OnCollisionExit", new Collision(contact.B, Vector3.zero, new ContactPoint[0]));
					Send(contact.B, "OnCollisionExit", new Collision(contact.A, Vector3.zero, new ContactPoint[0]));
				}
			}
		}

		static int Find(Collider a, Collider b)
		{
			for (int i = 0; i < _contacts.Count; i++)
			{
				var c = _contacts[i];
				if (c != null && ((ReferenceEquals(c.A, a) && ReferenceEquals(c.B, b)) || (ReferenceEquals(c.A, b) && ReferenceEquals(c.B, a))))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Pushes the bodies apart along the axis of least overlap (split by inverse mass), cancels
		/// their approaching speed and returns the impulse: reduced mass times that speed. The
		/// normal points from b towards a; point is the middle of the overlap box.
		/// </summary>
		static float Resolve(Collider a, Collider b, Rigidbody ra, Rigidbody rb, out Vector3 normal, out Vector3 point)
		{
			var ba = a.bounds;
			var bb = b.bounds;
			var lo = new Vector3(Mathf.Max(ba.min.x, bb.min.x), Mathf.Max(ba.min.y, bb.min.y), Mathf.Max(ba.min.z, bb.min.z));
			var hi = new Vector3(Mathf.Min(ba.max.x, bb.max.x), Mathf.Min(ba.max.y, bb.max.y), Mathf.Min(ba.max.z, bb.max.z));
			var overlap = hi - lo;
			var apart = ba.center - bb.center;
			float depth;
			if (overlap.x <= overlap.y && overlap.x <= overlap.z)
			{
				depth = overlap.x;
				normal = new Vector3(Mathf.Sign(apart.x), 0f, 0f);
			}
			else if (overlap.y <= overlap.z)
			{
				depth = overlap.y;
				normal = new Vector3(0f, Mathf.Sign(apart.y), 0f);
			}
			else
			{
				depth = overlap.z;
				normal = new Vector3(0f, 0f, Mathf.Sign(apart.z));
			}
			point = (lo + hi) * 0.5f;
			float ia = InverseMass(ra);
			float ib = InverseMass(rb);
			float share = ia / (ia + ib);
			if (depth > 0f)
			{
				if (ia > 0f)
					ra.transform.position += normal * (depth * share);
				if (ib > 0f)
					rb.transform.position -= normal * (depth * (1f - share));
			}
			var va = ra != null ? ra.velocity : Vector3.zero;
			var vb = rb != null ? rb.velocity : Vector3.zero;
			float approach = -Vector3.Dot(va - vb, normal);
			if (approach <= 0f)
				return 0f;
			if (ia > 0f)
				ra.velocity += normal * (approach * share);
			if (ib > 0f)
				rb.velocity -= normal * (approach * (1f - share));
			return approach / (ia + ib);
		}

		/// <summary>To the collider's object and, if different, to its body's object, as Unity does.</summary>
		static void Send(Collider collider, string message, object arg)
		{
			Host.SendToObject(collider.gameObject, message, arg);
			var body = collider.attachedRigidbody;
			if (body != null && !ReferenceEquals(body.gameObject, collider.gameObject))
				Host.SendToObject(body.gameObject, message, arg);
		}

		class Contact
		{
			public Collider A;
			public Collider B;
			public bool Trigger;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
	}

	/// <summary>What one side of a collision hears about the other side.</summary>
	public class Collision
	{
		internal Collision(Collider other, Vector3 impulse, ContactPoint[] contacts)
		{
			collider = other;
			this.impulse = impulse;
			this.contacts = contacts;
		}

		public Collider collider { get; private set; }

		/// <summary>The impulse this side received, pointing away from the other side.</summary>
		public Vector3 impulse { get; private set; }

		public ContactPoint[] contacts { get; private set; }

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}
	}

	public struct ContactPoint
	{
		internal ContactPoint(Vector3 point)
		{
			this.point = point;
		}

		public Vector3 point { get; private set; }
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1
	}
}
