using System;
using UnityEngine;

namespace Dordevel
{
	/// <summary>
	/// The mission targets of the battle scene.
	/// </summary>
	public class WorldMissionController : MonoBehaviour
	{
		[Serializable]
		public class TargetGroup
		{
			public MapActiveObject[] Target = new MapActiveObject[0];
		}

		public TargetGroup[] Targets = new TargetGroup[0];
		public TargetGroup[] SecondaryTargets = new TargetGroup[0];
	}
}
