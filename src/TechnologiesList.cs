/*
 * Asset listing upgradeable technologies, each with per-level delivery time, price, bonuses and
 * level requirement, loaded lazily from Resources.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/TechnologiesList", menuName = "GameConfigs/Base/TechnologiesList", order = 1)]
public class TechnologiesList : ScriptableObject
{
	public Technology[] Technologies;

	static TechnologiesList instance;

	public static TechnologiesList Instance
	{
		get
		{
			Init();
			return instance;
		}
	}

	/// <summary>
	/// Returns early once loaded, so only the first access, or one after the asset is unloaded,
	/// calls Resources.Load.
	/// </summary>
	static void Init()
	{
		if (instance != null)
			return;

		instance = Resources.Load<TechnologiesList>("TechnologiesList");
	}
}

[Serializable]
public class Technology
{
	public string Name;
	public int ID;
	public Type TechnoType;
	public string Description;

	public Sprite SmallIcon;
	public Sprite BigIcon;

	public TechnologiesLevel[] Levels;

	[Serializable]
	public class TechnologiesLevel
	{
		public int DeliverySeconds;
		public int Price;
		public Bonus[] Bonuses;
		public int LevelReq;
	}

	public enum Type
	{
		Armor, Gun, Engine, Tower, Track
	}
}
