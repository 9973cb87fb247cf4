using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// Pulsing waypoint marker.
	/// </summary>
	public class RadarImpulse : MonoBehaviour
	{
		Vector3 _scale;
		float _timeLeft;
		float _pulseTime;

		/// <summary>
		/// Remembers the base scale the pulse works around.
		/// </summary>
		public void Init()
		{
			_scale = transform.localScale;
		}

		/// <summary>
		/// Pulses at the position for time seconds; a negative time pulses until the object is deactivated.
		/// </summary>
		public void ShowImpulse(Vector3 position, float time)
		{
			transform.position = position;
			_timeLeft = time;
			_pulseTime = 0f;
			gameObject.SetActive(true);
		}

		void Update()
		{
			_pulseTime += Time.deltaTime;
			transform.localScale = _scale * (1f + 0.25f * Mathf.Sin(_pulseTime * 2f * Mathf.PI));
			if (_timeLeft < 0f)
			{
				return;
			}
			_timeLeft -= Time.deltaTime;
			if (_timeLeft <= 0f)
			{
				transform.localScale = _scale;
				gameObject.SetActive(false);
			}
		}
	}
}
