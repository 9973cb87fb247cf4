using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of the battle scene, reached through static members.
/// </summary>
public class WorldController : MonoBehaviour
{
	public FightUI FightUI;
	public Collider[] Ground;

	private static WorldController _instance;

	public static FightUI FightUi { get; private set; }
	public static MapActiveObject PlayerMachine { get; set; }

	/// <summary>
	/// What Enemy-faction bots look for: the player's side.
	/// </summary>
	public static List<MapActiveObject> EnemyTargets { get; private set; }

	/// <summary>
	/// What the player's side attacks.
	/// </summary>
	public static List<MapActiveObject> PlayerTargets { get; private set; }
	public static List<MapActiveObject> BuildingsList { get; private set; }
	public static List<MapActiveObject> VehiclesList { get; private set; }

	private void Awake()
	{
		_instance = this;
		FightUi = FightUI;
		PlayerMachine = null;
		EnemyTargets = new List<MapActiveObject>();
		PlayerTargets = new List<MapActiveObject>();
		BuildingsList = new List<MapActiveObject>();
		VehiclesList = new List<MapActiveObject>();
	}

	public static bool IsGroundCollider(Collider collider)
	{
		for (int i = 0; i < _instance.Ground.Length; i++)
		{
			if (_instance.Ground[i] == collider)
			{
				return true;
			}
		}
		return false;
	}
}
