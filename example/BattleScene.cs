/*
 * Builds a battle scene from code at run time. Load makes the ground, the navigation corners, the
 * canvas with the HUD and game-over window, the camera rig and the player tank, and wires them
 * into a WorldController and a GameController. It then lets Duel or Polygon add the enemy tanks
 * and the rest of the map. Both branches must fill game.Duelists, because Load reads it afterwards
 * to build the mission's target group. Polygon also reaches back into the HUD that FightUi built
 * to hide some of its controls.
 */
using System.Collections.Generic;
using Dordevel;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The battle scenes: Duel (the player against a bot duelist, with pickups and border zones) and
/// Polygon (the tutorial map with its two target tanks, waypoints and lessons).
/// </summary>
public static class BattleScene
{
	/// <summary>
	/// Builds the whole scene in one pass, and polygon picks the tutorial map over the duel. The
	/// steps run in dependency order: the HUD exists before the GameController takes its camera
	/// panel, and game.FightUI is set before Polygon hides controls on it.
	/// </summary>
	public static void Load(bool polygon)
	{
		new GameObject("GameStart").AddComponent<GameStart>();
		// A solid 400 by 400 box on layer 0, centred half a unit down with height 1, so its top
		// face lies at y = 0. Tanks are placed at y = 0.05, just above it.
		var ground = Build.Box("Ground", null, new Vector3(0f, -0.5f, 0f), new Vector3(400f, 1f, 400f), 0, false);
		NavMesh.Walkable = ground.bounds;

		var navigation = new GameObject("RandomNavigation").AddComponent<RandomNavigation>();
		// The four corners sit at ±150 on x and z, inside the ground's ±200 edge, with Center at
		// the origin. StaticNavigation shares that same Center transform.
		navigation.LeftTop = Build.Object("LeftTop", navigation.transform, new Vector3(-150f, 0f, 150f)).transform;
		navigation.RightTop = Build.Object("RightTop", navigation.transform, new Vector3(150f, 0f, 150f)).transform;
		navigation.LeftBot = Build.Object("LeftBot", navigation.transform, new Vector3(-150f, 0f, -150f)).transform;
		navigation.RightBot = Build.Object("RightBot", navigation.transform, new Vector3(150f, 0f, -150f)).transform;
		navigation.Center = Build.Object("Center", navigation.transform, Vector3.zero).transform;
		var staticNavigation = new GameObject("StaticNavigation").AddComponent<StaticNavigation>();
		staticNavigation.Center = navigation.Center;

		var canvas = Build.Ui("Canvas", null).transform;
		var fightUi = FightUi(canvas);
		var world = new GameObject("WorldController").AddComponent<WorldController>();
		world.FightUI = fightUi;
		world.Ground = new Collider[] { ground };
		Prefabs.GameOverWindow(canvas);

		var rig = new GameObject("CameraRig").transform;
		// The nesting is rig → CameraPitch → CameraHolder, all at zero offset. GameController gets
		// both the rig and this innermost anchor.
		var anchor = Build.Object("CameraHolder", Build.Object("CameraPitch", rig, Vector3.zero).transform, Vector3.zero).transform;

		var game = new GameObject("GameController").AddComponent<GameController>();
		// The player starts at z = -40 facing +z (yaw 0), towards the bots, which stand at z = 30
		// or 40 facing back with yaw 180.
		game.PlayerTank = Tank("PlayerTank", new Vector3(0f, 0.05f, -40f), 0f, DestroybleObject.Faction.Friend).GetComponent<TankController>();
		game.CameraControll = fightUi.CameraControll;
		game.CameraRig = rig;
		game.CameraAnchor = anchor;
		game.FightUI = fightUi;
		game.Navigation = staticNavigation;
		game.WorldMissionController = new GameObject("Mission").AddComponent<WorldMissionController>();

		if (polygon)
			Polygon(game, world, canvas);
		else
			Duel(game);
		// This runs after the branch because it reads game.Duelists, which only Duel or Polygon
		// fill. It makes one target group holding each duelist's MapActiveObject in Duelists
		// order, for example two entries on the Polygon map.
		game.WorldMissionController.Targets = new[] { new WorldMissionController.TargetGroup() };
		game.WorldMissionController.Targets[0].Target = Build.Array(game.Duelists.Length, i => game.Duelists[i].MapActiveObject);
	}

	static GameObject Tank(string name, Vector3 position, float yaw, DestroybleObject.Faction faction)
	{
		// Loads and clones the asset at "Prefab/Tank", the same path under which Prefabs.Register
		// lists Prefabs.Tank.
		var tank = Object.Instantiate((GameObject)Resources.Load("Prefab/Tank"));
		tank.name = name;
		tank.transform.position = position;
		tank.transform.eulerAngles = new Vector3(0f, yaw, 0f);
		tank.GetComponent<TankController>().faction = faction;
		return tank;
	}

	static TankDuelist Bot(string name, Vector3 position, float yaw)
	{
		// A bot is an ordinary tank on the Enemy faction with a TankDuelist added on top.
		return Tank(name, position, yaw, DestroybleObject.Faction.Enemy).AddComponent<TankDuelist>();
	}

	/// <summary>
	/// The duel: one bot, pickups ahead of the player, and the three kinds of border zone, outside the
	/// square of RandomNavigation's corners in which the bot picks its points.
	/// </summary>
	static void Duel(GameController game)
	{
		// The bot at z = 40 faces the player across 80 units.
		game.Duelists = new[] { Bot("BotTank", new Vector3(0f, 0.05f, 40f), 180f) };
		// The pickups sit in a line on x = 0 at z = -28, -22, -18 and -14. The first lies 12 units
		// ahead of the player's start.
		Pickup("HealthPickup", CollectableItem.CollectableType.Health, 30f, new Vector3(0f, 1f, -28f));
		Pickup("MoneyPickup", CollectableItem.CollectableType.Money, 50f, new Vector3(0f, 1f, -22f));
		Pickup("CrystalPickup", CollectableItem.CollectableType.Diamond, 5f, new Vector3(0f, 1f, -18f));
		Pickup("FuelPickup", CollectableItem.CollectableType.Fuel, 10f, new Vector3(0f, 1f, -14f));
		// Each zone is 40 by 20 and centred 175 out, inside the ±200 ground. The leave zone spans
		// z -185 to -165 behind the player, the return zone spans x -195 to -155, and the death
		// zone spans x 155 to 195.
		Zone("LeaveZone", WorldBorder.BorderType.Leave, new Vector3(0f, 1f, -175f));
		// The return point lies on the player's starting line, z = -40.
		Zone("ReturnZone", WorldBorder.BorderType.Return, new Vector3(-175f, 1f, -40f)).ReturnPoint = new Vector3(0f, 0f, -40f);
		Zone("DeathZone", WorldBorder.BorderType.Death, new Vector3(175f, 1f, -40f));
		var spawn = new GameObject("RespPoint").AddComponent<EnemyRespPoint>();
		spawn.Points = new List<Vector3> { new Vector3(10f, 30f, 60f), new Vector3(-20f, 3f, 80f), new Vector3(500f, 10f, 500f) };
	}

	static void Pickup(string name, CollectableItem.CollectableType type, float value, Vector3 position)
	{
		var trigger = Build.Object<SphereCollider>(name, null, position);
		trigger.radius = 1.5f;
		trigger.isTrigger = true;
		trigger.gameObject.layer = 17;
		var item = trigger.gameObject.AddComponent<CollectableItem>();
		item.Type = type;
		item.Value = value;
	}

	/// <summary>
	/// Duel uses the returned WorldBorder to set the return zone's point.
	/// </summary>
	static WorldBorder Zone(string name, WorldBorder.BorderType type, Vector3 position)
	{
		var zone = Build.Box(name, null, position, new Vector3(40f, 4f, 20f), 18, true).gameObject.AddComponent<WorldBorder>();
		zone.Type = type;
		return zone;
	}

	/// <summary>
	/// The HUD: joystick, fire, machine gun, action and binoculars buttons, camera drag panel, warnings,
	/// cursors, damage numbers and pickup medals.
	/// </summary>
	static FightUI FightUi(Transform canvas)
	{
		var ui = Build.Ui<FightUI>("FightUI", canvas);
		ui.AutoTargetController = ui.gameObject.AddComponent<AutoTargetController>();
		ui.TopPanel = Build.Ui<TopPanel>("TopPanel", ui.transform);
		Build.Text("TopPanelTitle", ui.TopPanel.transform, "DUEL");
		ui.PauseButton = Build.Button("PauseButton", ui.transform, null);
		ui.MoveControlField = Build.Ui("MoveControlField", ui.transform).GetComponent<RectTransform>();
		// anchoredPosition offsets from the anchors, so the joystick field sits 500 left of and
		// 250 below them. The shot button mirrors it at 500 right.
		ui.MoveControlField.anchoredPosition = new Vector2(-500f, -250f);
		ui.MoveControl = Build.Ui<Joystick>("Joystick", ui.MoveControlField);
		ui.MoveControl.PointObject = Build.Ui("JoystickKnob", ui.MoveControl.transform);
		ui.SpecialShot = Build.Button<ShotButton>("ShotButton", ui.transform, null);
		((RectTransform)ui.SpecialShot.transform).anchoredPosition = new Vector2(500f, -250f);
		ui.MachinegunButton = Build.Button("MachinegunButton", ui.transform, null);
		ui.ActionButton = Build.Button("ActionButton", ui.transform, null);
		ui.BinocularsButton = Build.Button("BinocularsButton", ui.transform, null);
		((RectTransform)ui.BinocularsButton.transform).anchoredPosition = new Vector2(500f, 0f);
		ui.CameraControll = Build.Ui<TankCameraControll>("CameraPanel", ui.transform);
		// The curve runs from 1 at time 1 down to 0.25 at time 3.
		ui.CameraControll.ZoomCurva = new AnimationCurve(new Keyframe(1f, 1f), new Keyframe(3f, 0.25f));
		ui.HitWarning = Build.Ui<HitWarning>("HitWarning", ui.transform);
		// The hit arrow, the warning message and the binoculars overlay start hidden. The
		// warning's Text sits on that same hidden object.
		ui.HitWarning.Arrow = Build.Inactive(Build.Ui("HitArrow", ui.HitWarning.transform)).AddComponent<Image>();
		ui.WarningMessage = Build.Inactive(Build.Ui("WarningMessage", ui.transform)).AddComponent<WarningMessage>();
		ui.WarningMessage.Text = ui.WarningMessage.gameObject.AddComponent<Text>();
		ui.BinocularsOverlay = Build.Inactive(Build.Ui("BinocularsOverlay", ui.transform));
		ui.MachinegunCursor = Build.Image("MachinegunCursor", ui.transform);
		ui.SpecialGunCursor = Build.Image("SpecialGunCursor", ui.transform);
		var damage = Build.Ui<TargetDamage>("TargetDamage", ui.transform);
		damage.Text = Build.Text("TargetDamageText", damage.transform);
		var medals = Build.Ui<FightMedals>("FightMedals", ui.transform);
		medals.Text = Build.Text("FightMedalText", medals.transform);
		medals.Icon = Build.Image("FightMedalIcon", medals.transform);
		// Makes four sprites named "medal_" plus CollectableType cast from 0 to 3. A value with no
		// enum member gives its number in the name instead.
		medals.Icons = Build.Array(4, i => new Sprite { name = "medal_" + (CollectableItem.CollectableType)i });
		return ui;
	}

	/// <summary>
	/// The tutorial map: the two target tanks, their sniper positions, three waypoints, the borders,
	/// every message of the lessons, the control hint and the graphics offer. The controls that the
	/// lessons bring in start hidden.
	/// </summary>
	static void Polygon(GameController game, WorldController world, Transform canvas)
	{
		var tutorial = new GameObject("PolygonTutorial").AddComponent<PolygonTutorial>();
		game.Tutorial = tutorial;
		tutorial.WorldController = world;
		tutorial.WorldMissionController = game.WorldMissionController;
		// The targets stand at z = 30, 15 units either side of the centre line, facing the player.
		// They enter game.Duelists in this order, so Load's target group lists TargetTank0 first.
		tutorial.TargetDuelist0 = Bot("TargetTank0", new Vector3(-15f, 0.05f, 30f), 180f);
		tutorial.TargetDuelist1 = Bot("TargetTank1", new Vector3(15f, 0.05f, 30f), 180f);
		game.Duelists = new[] { tutorial.TargetDuelist0, tutorial.TargetDuelist1 };
		for (int i = 0; i < game.Duelists.Length; i++)
			game.Duelists[i].GetComponent<TankController>().MaxHealth = 50f;
		// The sniper positions lie at z = 140 and 150, beyond both borders at z = 50 and 100.
		tutorial.SniperPosition0 = Build.Object("SniperPosition0", null, new Vector3(-20f, 0.05f, 140f)).transform;
		tutorial.SniperPosition1 = Build.Object("SniperPosition1", null, new Vector3(20f, 0.05f, 150f)).transform;
		// The waypoints lead from z = -25 ahead of the player to x = 15 and then x = -15, stopping
		// short of the targets at z = 30.
		tutorial.FirstWaypoint = Waypoint("Waypoint1", new Vector3(0f, 0.5f, -25f));
		tutorial.SecondWaypoint = Waypoint("Waypoint2", new Vector3(15f, 0.5f, -10f));
		tutorial.ThirdWaypoint = Waypoint("Waypoint3", new Vector3(-15f, 0.5f, 0f));
		// The borders are on Unity's Ignore Raycast layer (2), outside the shells' hit mask: they hold
		// the tank back and let shells pass.
		tutorial.Border0 = Build.Inactive(Build.Box("Border0", null, new Vector3(0f, 2f, 50f), new Vector3(300f, 4f, 1f), 2, false).gameObject);
		// Both borders start inactive. Each is 300 wide, 4 tall and 1 thick, and crosses the map
		// between the targets and the sniper positions.
		tutorial.Border1 = Build.Inactive(Build.Box("Border1", null, new Vector3(0f, 2f, 100f), new Vector3(300f, 4f, 1f), 2, false).gameObject);
		tutorial.MoveAnimation = Build.Inactive(Build.Ui("MoveAnimation", canvas));

		// Only BaseControlMessage is switched off here, after its text and its OK button, which
		// calls its Hide, are set.
		tutorial.BaseControlMessage = Message("BaseControlMessage", canvas, false);
		Build.Button("BaseControlOk", tutorial.BaseControlMessage.transform, tutorial.BaseControlMessage.Hide);
		tutorial.BaseControlMessage.Message.text = "Drive with the joystick, aim with the camera, fire with the button.";
		tutorial.BaseControlMessage.gameObject.SetActive(false);
		tutorial.MoveMessage = Message("MoveMessage", canvas, false);
		// NotePanel is the only message built with a Value text beside its Message.
		tutorial.NotePanel = Message("NotePanel", canvas, true);
		tutorial.EllipseButtonWave = Message("EllipseButtonWave", canvas, false);
		tutorial.EllipseSmallButtonWave = Message("EllipseSmallButtonWave", canvas, false);
		tutorial.SniperButtonMessage = Message("SniperButtonMessage", canvas, false);
		tutorial.NoteMessage = Message("NoteMessage", canvas, false);
		tutorial.MissionCompete = Message("MissionComplete", canvas, false);

		// The hint is itself a button whose click plays its animation. Its joystick, fire and
		// sniper parts are plain UI children.
		var hint = tutorial.ControlElementMessage = Build.Button("ControlHint", canvas, null).gameObject.AddComponent<TutorialControlElement>();
		hint.GetComponent<Button>().onClick.AddListener(hint.PlayAnimation);
		hint.Title = Build.Text("ControlHintTitle", hint.transform);
		hint.MoveControl = Build.Ui("HintJoystick", hint.transform);
		hint.FireButton = Build.Ui("HintFireButton", hint.transform);
		hint.SniperButton = Build.Ui("HintSniperButton", hint.transform);
		hint.LightAnimation = Build.Ui<Animation>("HintLight", hint.transform);

		var offer = tutorial.GraphicsOptimize = Build.Ui<TutorialGraphicsOptimize>("GraphicsOffer", canvas);
		offer.MessageText = Build.Text("GraphicsOfferMessage", offer.transform);
		offer.Dots = Build.Text("GraphicsOfferDots", offer.transform);
		// Close calls the offer's Hide and accept calls its Action. The accept button is an
		// AnimatedButton.
		offer.CloseButton = Build.Button("GraphicsOfferClose", offer.transform, offer.Hide);
		offer.ActionButton = Build.Button<AnimatedButton>("GraphicsOfferAccept", offer.transform, offer.Action);

		var arrow = Build.Ui<PolygonTutorialTargetArrow>("TargetArrow", canvas);
		arrow.Image = Build.Image("TargetArrowImage", arrow.transform);

		// These HUD controls exist because Load built FightUI and set game.FightUI before calling
		// Polygon.
		game.FightUI.MoveControlField.gameObject.SetActive(false);
		game.FightUI.SpecialShot.gameObject.SetActive(false);
		game.FightUI.BinocularsButton.gameObject.SetActive(false);
	}

	static RadarImpulse Waypoint(string name, Vector3 position)
	{
		return Build.Object<RadarImpulse>(name, null, position);
	}

	static TutorialMessage Message(string name, Transform canvas, bool value)
	{
		// Every message gets name + "Text" as its Message. A true value also adds a name + "Value"
		// text.
		var message = Build.Ui<TutorialMessage>(name, canvas);
		message.Message = Build.Text(name + "Text", message.transform);
		if (value)
			message.Value = Build.Text(name + "Value", message.transform);
		return message;
	}
}
