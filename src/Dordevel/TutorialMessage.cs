using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
	public class TutorialMessage : ElementAnimator
	{
		public Text Message;
		public Text Value;

		float _hideTime;

		/// <summary>
		/// Shows the texts; with a time above 0 the message hides itself after that many seconds.
		/// </summary>
		public void Show(string message, string value = "", float time = 0f)
		{
			Message.text = message;
			if (Value != null)
			{
				Value.text = value;
			}
			_hideTime = time;
			Show();
		}

		void Update()
		{
			if (_hideTime <= 0f)
			{
				return;
			}
			_hideTime -= Time.deltaTime;
			if (_hideTime <= 0f)
			{
				Hide();
			}
		}
	}
}
