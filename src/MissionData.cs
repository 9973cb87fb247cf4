using UnityEngine;

/// <summary>
/// The missions, loaded once from Resources "MissionData"; StaticData.CurrentMission indexes them.
/// </summary>
public class MissionData : ScriptableObject
{
	public Mission[] missions;

	static MissionData _current;

	public static Mission[] Missions
	{
		get
		{
			if (_current == null)
				_current = Resources.Load<MissionData>("MissionData");

			return _current.missions;
		}
	}
}
