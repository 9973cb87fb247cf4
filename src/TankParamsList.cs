/*
 * Config asset holding tank parameters and stat definitions. Instant loads it lazily from
 * Resources and caches it. GetTank and GetTankStat read from that cached asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/TankParamsList", menuName = "GameConfigs/Base/TankParamsList", order = 1)]
public class TankParamsList : ScriptableObject
{
	public TankParams[] TankParams;
	public TankStat[] TankStats;

	static TankParamsList _instant;
	public static TankParamsList Instant
	{
		get
		{
			if (_instant == null)
				_instant = Resources.Load<TankParamsList>("TankParamsList");

			return _instant;
		}
	}

	/// <summary>
	/// id is used as an array position, not matched against TankParams.ID; an out-of-range id
	/// throws IndexOutOfRangeException.
	/// </summary>
	public static TankParams GetTank(int id)
	{
		return Instant.TankParams[id];
	}

	static Dictionary<TankStat.StatType, TankStat> tankStatsDictionary;
	public static TankStat GetTankStat(TankStat.StatType type)
	{
		// Built once from the asset, then reused. A duplicate Type in TankStats makes Add throw,
		// and asking for an absent type throws KeyNotFoundException.
		if(tankStatsDictionary == null)
		{
			tankStatsDictionary = new Dictionary<TankStat.StatType, TankStat>();
			for (int i = 0; i < Instant.TankStats.Length; i++)
			{
				tankStatsDictionary.Add(Instant.TankStats[i].Type, Instant.TankStats[i]);
			}
		}

		return tankStatsDictionary[type];
	}
}

[Serializable]
public class TankParams
{
	public string Name;
	public int ID;
	public Sprite Icon;
	public Price Price;
	public int LevelReq;
	public GameObject Prefab;
	public GameObject HungarPrefab;
	public string Description;

	/// <summary>
	/// These initializers are only defaults for new entries; values serialized in the asset replace
	/// them.
	/// </summary>
	public float HeadMaxY = 5;
	public float HeadMinY = -25;
	public float HeadSpeedHorizontal = 60.000004f;
	public float HeadSpeedVertical = 25.714287f;
	public float MachinegunRotateSpeed = 60.000004f;
	public float MaxSpeed = 10;
	public float Acceleration = 30;
	public float MaxRotateSpeed = 0.69813174f;
	public float Health = 100;
}

[Serializable]
public class TankStat
{
	public Sprite Icon;
	public StatType Type;

	public float MaxValue;

	public enum StatType
	{
		Damage, ShootSpeed, Health, Speed, Mobility
	}
}
