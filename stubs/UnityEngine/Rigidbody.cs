// Stand-in for UnityEngine.Rigidbody (Unity engine): plain forces, velocity and drag, integrated by Physics.Step.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		internal Vector3 _force;
		internal Vector3 _torque;

		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool isKinematic { get; set; }
		public Vector3 velocity { get; set; }

		/// <summary>Radians per second around a world axis.</summary>
		public Vector3 angularVelocity { get; set; }

		/// <summary>Stored only.</summary>
		public Vector3 centerOfMass { get; set; }

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		/// <summary>Force is applied at the next physics step (v += F / m * dt); Impulse at once (v += F / m).</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Impulse)
				velocity += force / mass;
			else
				_force += force;
		}

		/// <summary>World torque; changes the angular velocity by torque / mass * dt at the next step.</summary>
		public void AddTorque(float x, float y, float z)
		{
			_torque += new Vector3(x, y, z);
		}

		public void MoveRotation(Quaternion rot)
		{
			transform.rotation = rot;
		}

		/// <summary>
		/// A force away from the explosion, falling linearly to zero at the radius; like Unity's
		/// default mode, it is a Force (applied over the next step).
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			var away = transform.position - explosionPosition;
			float scale = explosionRadius > 0f ? Mathf.Clamp01(1f - away.magnitude / explosionRadius) : 1f;
			_force += away.normalized * (explosionForce * scale);
		}
	}
}
