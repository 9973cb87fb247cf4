using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
	/// <summary>
	/// Damage number of the fight UI, shown at a world position for a while; it hides itself on load.
	/// </summary>
	public class TargetDamage : MonoBehaviour
	{
		public Text Text;

		static TargetDamage _instance;

		float _timeLeft;

		void Awake()
		{
			_instance = this;
			gameObject.SetActive(false);
		}

		public static void Show(string text, Vector3 position, float time)
		{
			_instance.Text.text = text;
			_instance.transform.position = position;
			_instance._timeLeft = time;
			_instance.gameObject.SetActive(true);
		}

		void Update()
		{
			_timeLeft -= Time.deltaTime;
			if (_timeLeft <= 0f)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
