using System;
using UnityEngine;

namespace Dordevel.UI
{
	/// <summary>
	/// Base of the hangar screens: Init hides the screen, Show and Hide switch its object.
	/// </summary>
	public class AbstractScreen : MonoBehaviour
	{
		public virtual void Init()
		{
			gameObject.SetActive(false);
		}

		public virtual void Show(object[] args = null)
		{
			gameObject.SetActive(true);
		}

		/// <summary>
		/// The callback runs once the screen is hidden.
		/// </summary>
		public virtual void Hide(Action onHideCallback)
		{
			gameObject.SetActive(false);
			if (onHideCallback != null)
			{
				onHideCallback();
			}
		}
	}
}
