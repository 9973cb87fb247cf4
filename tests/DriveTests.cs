/*
 * Drives the player's tank in the duel scene through scripted joystick drags, clicks and waits,
 * then checks motion, wheels, braking, engine sound, auto-targeting and the binocular zoom. Each
 * test starts a fresh session with Game.Start, game.Run feeds its commands in order, and every
 * "wait" advances game time before the asserts read scene objects found by path.
 */
using UnityEngine;
using Xunit;

public class DriveTests
{
	[Fact]
	public void TheJoystickDrivesTheTankForwardAndScrollsItsTracks()
	{
		var game = Game.Start("Duel");
		var tank = Session.Find("PlayerTank").transform;
		var track = Game.Get<SkinnedMeshRenderer>("PlayerTank/LeftTrack/LeftTrackMesh").sharedMaterial;

		game.Run("drag Joystick 0 100", "wait 2");

		// The tank starts near z -40 (the stalled case below holds it there), so two seconds of
		// full forward drive must cover 10 to 20 units while x stays within 0.1 of its line.
		Assert.InRange(tank.position.z, -30f, -20f);
		Assert.InRange(tank.position.x, -0.1f, 0.1f);
		// Moving tracks show as a non-zero texture offset, and the body must wear its own material
		// instance rather than the shared prefab material.
		Assert.NotEqual(0f, track.mainTextureOffset.y);
		Assert.NotSame(Prefabs.TankBody, Game.Get<MeshRenderer>("PlayerTank/Body").sharedMaterial);
	}

	[Fact]
	public void TheTankWearsItsCardsAndKeepsOnlyTheFirstArmorModel()
	{
		// The card list in prefs chooses skin, guns and bonus items; of these cards only one armor
		// model may end up under BonusPoint.
		Game.Start("Duel", "{\"EquipedCards\": \"0,4,6,9,12,11\"}");

		Assert.Equal("tank0_skin", Game.Get<MeshRenderer>("PlayerTank/Body").sharedMaterial.mainTexture.name);
		Assert.Equal("RocketLauncher(Clone)", Session.Find("PlayerTank/Head/MainGunRotate/MaingunPoint").transform.GetChild(0).name);
		Assert.Equal("Machinegun(Clone)", Session.Find("PlayerTank/Head/MachineGunRotate/MachinegunPoint").transform.GetChild(0).name);
		var bonuses = Session.Find("PlayerTank/BonusPoint").transform;
		Assert.Equal(1, bonuses.childCount);
		Assert.Equal("ArmorPlates(Clone)", bonuses.GetChild(0).name);
	}

	[Fact]
	public void ATankDrivesOnlyOnFourGroundedWheels()
	{
		var game = Game.Start("Duel");
		var tank = Session.Find("PlayerTank").transform;
		// With three left-track wheels disabled the tank must not move more than 0.05 from z -40
		// in a second of full throttle.
		for (int i = 0; i < 3; i++)
			Game.Get<WheelCollider>("PlayerTank/Wheels/LeftTrackWheel" + i).enabled = false;

		game.Run("drag Joystick 0 100", "wait 1");
		Assert.InRange(tank.position.z, -40.05f, -39.95f);

		// Re-enabling a single wheel is enough to restore drive: the tank then gains more than 2
		// units within one second.
		Game.Get<WheelCollider>("PlayerTank/Wheels/LeftTrackWheel0").enabled = true;
		game.Run("wait 1");
		Assert.True(tank.position.z > -38f);
	}

	[Fact]
	public void PushingAgainstTheMotionBrakesBeforeReversing()
	{
		var game = Game.Start("Duel");
		var body = Game.Get<Rigidbody>("PlayerTank");
		game.Run("drag Joystick 0 100", "wait 2");

		// Pulling back while still rolling forward first applies a brake torque of 8000 with
		// velocity still above 1; only later does the tank reverse.
		game.Run("drag Joystick 0 -100", "wait 0.3");
		Assert.Equal(8000f, Game.Get<WheelCollider>("PlayerTank/Wheels/LeftTrackWheel0").brakeTorque);
		Assert.True(body.velocity.z > 1f);

		game.Run("wait 3");
		Assert.True(body.velocity.z < -1f);
	}

	[Fact]
	public void TheEngineSoundCrossesBetweenStatesWithHysteresis()
	{
		var game = Game.Start("Duel");
		// The bot is locked still so the turns below have nothing to react to.
		Game.Get<TankDuelist>("BotTank").LockMind(TankDuelist.DuelistBehavior.Stay, true);
		var sound = Game.Get<TankSoundManager>("PlayerTank");

		// A sideways drag of 50 turns the tank in place with the rotate clip; easing to 35 keeps
		// that clip and only 20 falls back to idle, so switching down needs less input than
		// switching up.
		game.Run("drag Joystick 50 0", "wait 3.5");
		Assert.Equal("engine_rotate", sound.CurrentSource.clip.name);
		game.Run("drag Joystick 35 0", "wait 3.5");
		Assert.Equal("engine_rotate", sound.CurrentSource.clip.name);
		game.Run("drag Joystick 20 0", "wait 3.5");
		Assert.Equal("engine_stay", sound.CurrentSource.clip.name);

		game.Run("drag Joystick 0 100", "wait 3.5");
		Assert.Equal("engine_move", sound.CurrentSource.clip.name);
		// At full forward drive the move clip plays at its top pitch, compared to three decimals.
		Assert.Equal(sound.MoveSound.MaxPitch, sound.CurrentSource.pitch, 3);
	}

	[Fact]
	public void TheAutoTargetLocksTheEnemyAheadAndTheMainGunAimsAtIt()
	{
		var game = Game.Start("Duel");
		var bot = Game.Get<TankDuelist>("BotTank");
		bot.LockMind(TankDuelist.DuelistBehavior.Stay, true);
		var gun = Session.Find("PlayerTank/Head/MainGunRotate").transform;

		// One second is enough for the still bot to become the player's target and for the main
		// gun to come within 2 degrees of its centre.
		game.Run("wait 1");

		Assert.Same(bot.MapActiveObject, WorldController.FightUi.AutoTargetController.PlayerCurrentTarget);
		Assert.InRange(Vector3.Angle(gun.forward, bot.MapActiveObject.center - gun.position), 0f, 2f);
		// Turning away for a second leaves no enemy ahead, so the target is cleared.
		game.Run("drag Joystick 100 0", "wait 1", "release Joystick", "wait 0.1");
		Assert.Null(WorldController.FightUi.AutoTargetController.PlayerCurrentTarget);
	}

	[Fact]
	public void TheBinocularsZoomInAndOut()
	{
		var game = Game.Start("Duel");
		var camera = StaticController.Camera;

		// Each click gets 1.5 s to finish: the first zooms from 60 to 15 degrees and shows the
		// overlay, the second restores both.
		game.Run("click BinocularsButton", "wait 1.5");
		Assert.Equal(15f, camera.fieldOfView, 2);
		Assert.True(Session.Find("BinocularsOverlay").activeSelf);

		game.Run("click BinocularsButton", "wait 1.5");
		Assert.Equal(60f, camera.fieldOfView, 2);
		Assert.False(Session.Find("BinocularsOverlay").activeSelf);
	}
}
