using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
	static void Destroy(string target)
	{
		var tank = Game.Get<TankController>(target);
		tank.Hit(1000f, tank.center, Vector3.forward, string.Empty);
	}

	static void MoveTo(string waypoint)
	{
		Session.Find("PlayerTank").transform.position = Session.Find(waypoint).transform.position;
	}

	[Fact]
	public void AFreshSaveLeadsToTheWaypointsAndASaveOfSixToTheSniperLesson()
	{
		var game = Game.Start("Polygon");
		Assert.Contains("BaseControlMessageText", Session.Screen());
		Assert.False(Session.Find("MoveControlField").activeSelf);
		game.Run("click BaseControlOk", "wait 1");
		Assert.Contains("ControlHintTitle: Drag the joystick to drive", Session.Screen());

		game.Run("click ControlHint", "wait 2", "drag Joystick 0 100", "wait 2.5");

		Assert.True(Session.Find("MoveControlField").activeSelf);
		Assert.Contains("NotePanelText: Reach the control points\nNotePanelValue: 1/3", Session.Screen());
		Game.Start("Polygon", "{\"HungarTutorial\": 6}").Run("wait 1");
		Assert.Contains("ControlHintTitle: Use the binoculars to aim from afar", Session.Screen());
		Assert.Equal(Session.Find("SniperPosition0").transform.position, Session.Find("TargetTank0").transform.position);
		Assert.True(Session.Find("Border1").activeSelf);
	}

	[Fact]
	public void AFinishedTutorialStaysOffAndTheTargetsFight()
	{
		var game = Game.Start("Polygon", "{\"HungarTutorial\": 7}");
		game.Run("wait 1");
		Assert.False(PolygonTutorial.isActive);
		Assert.Null(PolygonTutorial.instantiate);
		Assert.DoesNotContain("BaseControlMessageText", Session.Screen());
		Assert.True(Game.Get<TankController>("TargetTank0").isActive);
	}

	[Fact]
	public void TheFirstLessonCountsWaypointsAndKillsThenSavesAndReturnsToTheHangar()
	{
		var game = Game.Start("Polygon");
		game.Run("click BaseControlOk", "wait 1", "click ControlHint", "wait 2");
		MoveTo("Waypoint1");
		game.Run("wait 0.1");
		MoveTo("Waypoint2");
		game.Run("wait 0.1");
		Assert.Contains("NotePanelValue: 2/3", Session.Screen());
		MoveTo("Waypoint3");
		game.Run("wait 2.5");
		Assert.Contains("ControlHintTitle: Tap to fire the main gun", Session.Screen());
		Assert.False(Session.Find("Joystick").GetComponent<Joystick>().interactable);
		game.Run("click ControlHint", "wait 2");
		Assert.True(Session.Find("ShotButton").activeSelf);
		Assert.True(Game.Get<TankController>("TargetTank1").isActive);

		Destroy("TargetTank0");
		Assert.Contains("NotePanelValue: 1/2", Session.Screen());
		Destroy("TargetTank1");
		game.Run("wait 2.5");
		Assert.Contains("MissionCompleteText: MISSION COMPLETE", Session.Screen());
		Assert.Equal(1, PlayerPrefs.GetInt("HungarTutorial"));
		game.Run("wait 5");
		Assert.Equal("Hangar", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheSniperLessonLocksTheZoomUnlocksFireAndSavesSeven()
	{
		var game = Game.Start("Polygon", "{\"HungarTutorial\": 6}");
		game.Run("wait 1", "click ControlHint", "wait 2");
		Assert.Contains("SniperButtonMessageText: Tap the binoculars to zoom in", Session.Screen());
		Assert.False(Session.Find("ShotButton").GetComponent<ShotButton>().Interactable);

		game.Run("click BinocularsButton", "wait 0.1");
		Assert.False(Session.Find("BinocularsButton").GetComponent<Button>().interactable);
		game.Run("drag Joystick 50 0", "wait 1", "release Joystick");
		Assert.True(Session.Find("ShotButton").GetComponent<ShotButton>().Interactable);

		Destroy("TargetTank0");
		Destroy("TargetTank1");
		game.Run("wait 2.5");
		Assert.Contains("MissionCompleteText: MISSION COMPLETE", Session.Screen());
		Assert.Equal(7, PlayerPrefs.GetInt("HungarTutorial"));
	}

	[Fact]
	public void SlowFramesBringTheGraphicsOfferWhichLowersTheQualityStepByStep()
	{
		var game = Game.Start("Polygon", "{\"Quality_QualityDistance\": 3, \"Quality_TextureQuality\": 3, \"Quality_ShadowDistance\": 2, \"Quality_ShadowResolution\": 1, \"Quality_Resolution\": 2}");
		game.Run("fps 15", "wait 1.5");
		Assert.Contains("GraphicsOfferMessage: The game runs slowly. Lower the graphics quality?", Session.Screen());

		game.Run("click GraphicsOfferAccept", "wait 0.5");
		Assert.Equal(2, PlayerPrefs.GetInt("Quality_QualityDistance"));
		Assert.Equal(3, PlayerPrefs.GetInt("Quality_TextureQuality"));
		game.Run("wait 1");
		Assert.Equal(2, PlayerPrefs.GetInt("Quality_TextureQuality"));
		game.Run("wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("Quality_ShadowDistance"));
		game.Run("wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("Quality_Resolution"));
	}
}
