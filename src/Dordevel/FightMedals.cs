using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
	/// <summary>
	/// Pickup label of the fight UI, shown for 2 seconds; it hides itself on load.
	/// </summary>
	public class FightMedals : MonoBehaviour
	{
		const float SHOW_TIME = 2f;

		public Text Text;
		public Image Icon;
		/// <summary>
		/// One per CollectableItem.CollectableType, in the enum's order.
		/// </summary>
		public Sprite[] Icons;

		static FightMedals _instance;

		float _timeLeft;

		void Awake()
		{
			_instance = this;
			gameObject.SetActive(false);
		}

		public static void Show(CollectableItem.CollectableType type, string text)
		{
			_instance.Icon.sprite = _instance.Icons[(int)type];
			_instance.Text.text = "+" + text;
			_instance._timeLeft = SHOW_TIME;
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
