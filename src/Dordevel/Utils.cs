using System.Collections.Generic;
using UnityEngine;

namespace Dordevel
{
	public static class Utils
	{
		public static float PositiveOrZero(float value)
		{
			return Mathf.Max(0f, value);
		}

		/// <summary>
		/// Maps each Euler angle into (-180, 180].
		/// </summary>
		public static Vector3 NormolizedAngle(Vector3 angles)
		{
			return new Vector3(NormolizedAngle(angles.x), NormolizedAngle(angles.y), NormolizedAngle(angles.z));
		}

		static float NormolizedAngle(float angle)
		{
			angle = Mathf.Repeat(angle, 360f);
			return angle > 180f ? angle - 360f : angle;
		}

		/// <summary>
		/// The T components of root and everything under it.
		/// </summary>
		public static List<T> GetListOf<T>(Transform root, bool includeInactive)
		{
			return new List<T>(root.GetComponentsInChildren<T>(includeInactive));
		}
	}
}
