/*
 * Asset holding fake player parameters; Instant loads it by name from Resources on first use and
 * caches it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/TankDuelistNames", menuName = "GameConfigs/Base/TankDuelistNames", order = 1)]
public class TankDuelistNames : ScriptableObject
{
	public PlayerParams[] FakePlayerParams;

	static TankDuelistNames _instant;
	public static TankDuelistNames Instant
	{
		get
		{
			if (_instant == null)
				_instant = Resources.Load<TankDuelistNames>("TankDuelistNames");

			return _instant;
		}
	}
}
