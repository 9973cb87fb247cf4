using System.Collections.Generic;
using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// Step machine of a tutorial: setting Step runs Action for the new step.
	/// </summary>
	public abstract class TutorialController : MonoBehaviour
	{
		protected int _step;
		protected bool Active;

		protected int Step
		{
			get { return _step; }
			set
			{
				_step = value;
				Action();
			}
		}

		public virtual void Init()
		{
			Active = true;
		}

		public virtual void StartTutorial()
		{
			Action();
		}

		public abstract void Action();

		protected void SendAnalitic()
		{
			Amplitude.Instance.logEvent("tutorial_step", new Dictionary<string, object> { { "step", _step } });
		}
	}
}
