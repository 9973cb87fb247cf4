/*
 * Start wires the player's tank, camera and HUD, registers everyone with WorldController, and sets
 * up duelists from random bots before starting the tutorial or a death match. Outside the
 * tutorial, ObjectDestroyed opens the game-over window when the player or the last duelist dies.
 * Its buttons bank the battle's gains and load a scene.
 */
using System.Collections.Generic;
using DG.Tweening;
using Dordevel;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts a battle scene: the camera, the player's tank, the bot duelists or the tutorial; ends it
/// with the game-over window.
/// </summary>
public class GameController : MonoBehaviour
{
	public TankController PlayerTank;
	public TankCameraControll CameraControll;
	public Transform CameraRig;
	public Transform CameraAnchor;
	public FightUI FightUI;
	public TankDuelist[] Duelists;
	public StaticNavigation Navigation;
	public float Difficulty = 0.8f;
	public PolygonTutorial Tutorial;
	public WorldMissionController WorldMissionController;

	public static GameController instance { get; private set; }
	public static GameStatsCounter GameStatsCounter { get; private set; }

	private void Awake()
	{
		// Awake runs before any Start, so the static instance and this battle's new stats counter
		// exist when other scripts start.
		instance = this;
		GameStatsCounter = new GameStatsCounter();
	}

	private void Start()
	{
		StaticController.PlaceCamera(CameraAnchor);

		PlayerParams player = StaticData.PlayerParams;
		PlayerTank.Type = DestroybleObject.ObjectType.CurrentPlayer;
		PlayerTank.faction = DestroybleObject.Faction.Friend;
		PlayerTank.Name = player.Name;
		PlayerTank.PlayerParams = player;
		// Move input is a delegate, so the tank reads the joystick's current Direction each time
		// rather than a value taken now.
		PlayerTank.Init(FightUI, () => FightUI.MoveControl.Direction, CameraControll, new BonusManager(player.EquipedCards, StaticData.Technologies[player.TankID]));
		CameraControll.Init(PlayerTank, FightUI.AutoTargetController, CameraRig);
		FightUI.AutoTargetController.Init(CameraControll);
		FightUI.Bind(PlayerTank.GetComponent<WeaponController>());
		// The player joins EnemyTargets, while duelists join PlayerTargets and VehiclesList, the
		// list that explosions search for victims.
		WorldController.PlayerMachine = PlayerTank;
		WorldController.EnemyTargets.Add(PlayerTank);

		bool tutorial = false;
		if (Tutorial != null)
		{
			Tutorial.Init();
			tutorial = PolygonTutorial.isActive;
		}

		// In the tutorial the duelists wait: the tutorial re-inits them at its shooting steps.
		for (int i = 0; i < Duelists.Length; i++)
		{
			Duelists[i].Init(RandomBot(), Difficulty, Navigation, false);
			if (!tutorial)
			{
				Duelists[i].ReInit();
			}
			WorldController.PlayerTargets.Add(Duelists[i].MapActiveObject);
			WorldController.VehiclesList.Add(Duelists[i].MapActiveObject);
		}

		if (tutorial)
		{
			Tutorial.StartTutorial();
		}
		else
		{
			PlayerStatsCounter.AddStat(PlayerStatsCounter.StatType.DeathMatchStart);
		}
	}

	/// <summary>
	/// A copy, because the duelist changes the equipped cards of the params it gets.
	/// </summary>
	private static PlayerParams RandomBot()
	{
		PlayerParams[] bots = TankDuelistNames.Instant.FakePlayerParams;
		PlayerParams source = bots[Random.Range(0, bots.Length)];
		PlayerParams bot = new PlayerParams();
		bot.Name = source.Name;
		bot.TankID = source.TankID;
		bot.Level = source.Level;
		bot.EquipedCards = new List<int>(source.EquipedCards);
		return bot;
	}

	public static void ObjectDestroyed(DestroybleObject obj, DestroybleObject sender)
	{
		if (PolygonTutorial.instance != null)
		{
			PolygonTutorial.instance.OnTargetDestroy(obj);
		}
		// While the tutorial runs, no death ends the battle.
		if (PolygonTutorial.isActive)
		{
			return;
		}
		if (obj == WorldController.PlayerMachine)
		{
			ShowGameOver("Your tank was destroyed");
		}
		else if (instance.LastDuelistDestroyed(obj))
		{
			ShowGameOver("The enemy was destroyed");
		}
	}

	/// <summary>
	/// True when obj is a duelist of this battle and none of them is left.
	/// </summary>
	private bool LastDuelistDestroyed(DestroybleObject obj)
	{
		bool duelist = false;
		for (int i = 0; i < Duelists.Length; i++)
		{
			// The first duelist still active gives false. With A dead and B alive, killing A sets
			// duelist at index 0, but index 1 returns false.
			if (Duelists[i].MapActiveObject.isActive)
			{
				return false;
			}
			duelist |= Duelists[i].MapActiveObject == obj;
		}
		return duelist;
	}

	private static void ShowGameOver(string message)
	{
		// The window opens two seconds after the death, and the money shown is read then rather
		// than at the moment of death.
		DOVirtual.DelayedCall(2f, delegate
		{
			GameOverWindow.Show(message,
				"Earned " + GameStatsCounter.Get(GameStatsCounter.StatType.MoneyGain).ToString("F0"),
				instance.Hungar, "HANGAR", instance.Restart, "FIGHT AGAIN");
		});
	}

	public static void ObjectInWaypoint(MapActiveObject obj, Collider waypoint, bool enter)
	{
		Debug.Log(obj.Name + (enter ? " entered" : " left") + " waypoint " + waypoint.name);
	}

	public void Restart()
	{
		// Reloads the current scene by name, which runs this setup again with a new stats counter.
		Leave(SceneManager.GetActiveScene().name);
	}

	public void Hungar()
	{
		Leave("Hangar");
	}

	/// <summary>
	/// The money, crystals and fuel gained in the battle go to the wallet.
	/// </summary>
	private void Leave(string sceneName)
	{
		// Gains go to the wallet before StaticData.Save, so the saved data includes them.
		PlayerInfo.Add(PlayerInfo.Param.Money, GameStatsCounter.Get(GameStatsCounter.StatType.MoneyGain));
		PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, GameStatsCounter.Get(GameStatsCounter.StatType.PremiunMoneyGain));
		PlayerInfo.Add(PlayerInfo.Param.Fuel, GameStatsCounter.Get(GameStatsCounter.StatType.FuelGain));
		StaticData.Save();
		// Time scale persists across scene loads, so a paused or slowed battle would otherwise
		// carry it into the next scene.
		Time.timeScale = 1f;
		StaticController.Hide();
		StaticController.ReturnCamera();
		StaticController.LoadLevel.Load(sceneName);
	}
}
