using System;

namespace Dordevel
{
	public class BasePopup : ElementAnimator
	{
		/// <summary>
		/// Called when the show animation has finished.
		/// </summary>
		public Action OnShow;

		protected override void ShowComplete()
		{
			base.ShowComplete();
			if (OnShow != null)
			{
				OnShow();
			}
		}
	}
}
