/*
 * Covers shared services: the synchronized clock with its saved time and uptime timer, the shared
 * camera and pools, the game over window, the tutorial target arrow and a menu item that grounds
 * spawn points. Saved state goes in as prefs JSON, with times as DateTime ticks in quotes.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests
{
	static string Ticks(DateTime time)
	{
		return "\"" + time.Ticks + "\"";
	}

	/// <summary>
	/// Wall time passes during a test, so times are compared within three seconds.
	/// </summary>
	static void Near(DateTime expected, DateTime actual)
	{
		Assert.InRange((actual - expected).TotalSeconds, -3, 3);
	}

	[Fact]
	public void TheClockTakesTheLaterServerTimeMovesForwardAndResumesFromItsSave()
	{
		// A saved sync time in the past loses to the server's, so the clock reads about now.
		var game = Game.Start("Hangar", "{\"LastSynchroTime\": " + Ticks(new DateTime(2021, 1, 1)) + ", \"LastTimerTime\": \"0\"}");
		Near(DateTime.UtcNow, SynchronizedTime.Time);
		int days = SynchronizedTime.DaysPlayed;

		// Moving two days forward adds two played days; quitting saves that, and a restart resumes
		// from the save instead of the server's earlier time.
		SynchronizedTime.TimeForward(2 * 86400);
		Assert.Equal(days + 2, SynchronizedTime.DaysPlayed);
		game.Run("quit");
		Game.Restart("Hangar");

		Near(DateTime.UtcNow.AddDays(2), SynchronizedTime.Time);
		Assert.Equal(days + 2, SynchronizedTime.DaysPlayed);
		Assert.InRange(SynchronizedTime.TimeToDayUpdate.TotalHours, 0, 24);
	}

	[Fact]
	public void TheUptimePassedSinceTheSaveIsCountedAndAResetTimerCountsOnFromTheSavedTime()
	{
		var saved = DateTime.UtcNow.AddDays(1);
		// A saved time a day ahead stays in use, and a timer reading 60000 ms below the current
		// uptime adds the minute that passed since the save.
		Game.Start("Hangar", "{\"LastSynchroTime\": " + Ticks(saved) + ", \"LastTimerTime\": \"" + (Environment.TickCount64 - 60000) + "\"}");
		Near(saved.AddMinutes(1), SynchronizedTime.Time);

		// A saved timer above any possible uptime counts as reset, so the clock starts from the
		// saved time and still moves on: 100 ms later it is past it.
		Game.Start("Hangar", "{\"LastSynchroTime\": " + Ticks(saved) + ", \"LastTimerTime\": \"" + long.MaxValue + "\"}");
		Near(saved, SynchronizedTime.Time);
		Thread.Sleep(100);

		Assert.True(SynchronizedTime.Time > saved);
	}

	[Fact]
	public void TheSharedCameraAndPoolsAreBuiltOnceRebuiltWhenGoneAndPlacedOnAnchors()
	{
		var game = Game.Start("Hangar");
		var camera = StaticController.Camera;
		var bullets = StaticController.BulletController;
		Assert.Same(Session.Find("CameraPoint").transform, camera.transform.parent);

		// After the camera is destroyed, Load builds a new one but keeps the existing bullet pool.
		UnityEngine.Object.Destroy(camera.gameObject);
		game.Run("wait 0.1");
		StaticController.Load();
		Assert.NotSame(camera, StaticController.Camera);
		Assert.Same(bullets, StaticController.BulletController);

		var anchor = Session.Find("TankStand").transform;
		var lut = new Texture2D { name = "lut" };
		// A given LUT goes to the color correction with blur off; placing again without one clears
		// it.
		StaticController.PlaceCamera(anchor, lut);
		Assert.Same(anchor, StaticController.Camera.transform.parent);
		Assert.Same(lut, StaticController.CameraColorCorrection.LutTexture);
		Assert.False(StaticController.CameraBlur.enabled);
		StaticController.PlaceCamera(anchor);
		Assert.Null(StaticController.CameraColorCorrection.LutTexture);

		// Returning parents the camera to the shared object at 75 degrees, and Hide puts away
		// every shown collectable.
		StaticController.ReturnCamera();
		Assert.Equal("StaticController(Clone)", StaticController.Camera.transform.parent.name);
		Assert.Equal(75f, StaticController.Camera.fieldOfView);
		CollectableItemsController.Show(CollectableItem.CollectableType.Money, Vector3.zero, 10f, false, Vector3.zero);
		StaticController.Hide();
		Assert.Empty(CollectableItemsController.ActiveItems);
	}

	[Fact]
	public void TheGameOverWindowCentresALoneButtonPausesAndResumes()
	{
		var game = Game.Start("Duel");
		// With these arguments only the right button shows, centred at (0, -100, 0), and the game
		// pauses until Hide.
		game.Run("call GameOverWindow.Show Over Earned log HANGAR null AGAIN");

		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(new Vector3(0f, -100f, 0f), Session.Find("GameOverRight").transform.localPosition);
		Assert.False(Session.Find("GameOverLeft").activeSelf);
		game.Run("call GameOverWindow.Hide");
		Assert.False(Session.Find("GameOverWindow").activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheTargetArrowFollowsItsTargetAndFadesWhenTheTargetGoes()
	{
		var game = Game.Start("Polygon", "{\"HungarTutorial\": 7}");
		game.Run("call TargetArrow.PolygonTutorialTargetArrow.Init", "call TargetArrow.PolygonTutorialTargetArrow.Show TargetTank0", "wait 1");
		Assert.Equal(Session.Find("TargetTank0").transform.position, Session.Find("TargetArrow").transform.position);
		Assert.Equal(1f, Game.Get<Image>("TargetArrowImage").color.a);

		// Deactivating the target hides the arrow within half a second and fades its image fully
		// out.
		game.Run("call TargetTank0.GameObject.SetActive False", "wait 0.5");

		Assert.False(Session.Find("TargetArrow").activeSelf);
		Assert.Equal(0f, Game.Get<Image>("TargetArrowImage").color.a);
	}

	[Fact]
	public void TheGroundItemDropsSpawnPointsOntoTheGroundBelow()
	{
		var game = Game.Start("Duel");

		game.Run("menu RespPoint Put WayPoints To Ground");

		var points = Game.Get<EnemyRespPoint>("RespPoint").Points;
		// The first two points drop to y 0; the third, at (500, 10, 500), keeps its place.
		Assert.Equal(new Vector3(10f, 0f, 60f), points[0]);
		Assert.Equal(new Vector3(-20f, 0f, 80f), points[1]);
		Assert.Equal(new Vector3(500f, 10f, 500f), points[2]);
	}
}
