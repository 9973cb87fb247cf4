/*
 * Plays the tutorial lessons, whose progress lives in the HungarTutorial pref: the first driving
 * and shooting lesson on the polygon, the hangar lesson that buys the turret, the sniper lesson,
 * and the offer to lower graphics quality when frames are slow. Joystick drags last set times so
 * the tank faces each waypoint or target.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void AFinishedTutorialStaysOffAndTheTargetsFight()
	{
		// A value of 7 marks the tutorial finished, so no lesson starts and the target tanks are
		// live.
		var game = Game.Start("Polygon", "{\"HungarTutorial\": 7}");
		game.Run("wait 1");
		Assert.False(PolygonTutorial.isActive);
		Assert.Null(PolygonTutorial.instance);
		Assert.DoesNotContain("BaseControlMessageText", Session.Screen());
		Assert.True(Game.Get<TankController>("TargetTank0").isActive);
	}

	[Fact]
	public void TheFirstLessonCountsWaypointsAndKillsThenSavesAndReturnsToTheHangar()
	{
		var game = Game.Start("Polygon");
		Assert.Contains("BaseControlMessageText", Session.Screen());
		// The movement control stays hidden until the first message is acknowledged.
		Assert.False(Session.Find("MoveControlField").activeSelf);
		game.Run("click BaseControlOk", "wait 1");
		Assert.Contains("ControlHintTitle: Drag the joystick to drive", Session.Screen());
		// Each drag and wait steers to one of the three control points, and the counter rises as
		// each is reached.
		game.Run("click ControlHint", "wait 2", "drag Joystick 0 100", "wait 2.5");
		Assert.Contains("NotePanelText: Reach the control points\nNotePanelValue: 1/3", Session.Screen());
		game.Run("drag Joystick 100 0", "wait 1", "drag Joystick 0 100", "wait 2.6");
		Assert.Contains("NotePanelValue: 2/3", Session.Screen());
		game.Run("drag Joystick -100 0", "wait 2.5", "drag Joystick 0 100", "wait 3.8", "release Joystick", "wait 2.5");
		Assert.Contains("ControlHintTitle: Tap to fire the main gun", Session.Screen());
		// After the last point the joystick is disabled while the firing hint shows.
		Assert.False(Session.Find("Joystick").GetComponent<Joystick>().interactable);

		// A 1.43 s turn faces the first target, and two shots destroy it.
		game.Run("click ControlHint", "wait 2", "drag Joystick 100 0", "wait 1.43", "release Joystick", "wait 0.5");
		game.Run("click ShotButton", "wait 2.1", "click ShotButton", "wait 2.1");
		Assert.Contains("NotePanelValue: 1/2", Session.Screen());
		game.Run("drag Joystick 100 0", "wait 1.08", "release Joystick", "wait 0.5");
		game.Run("click ShotButton", "wait 2.1", "click ShotButton", "wait 3");
		Assert.Contains("MissionCompleteText: MISSION COMPLETE", Session.Screen());
		// Finishing saves 1, and five seconds later the hangar loads.
		Assert.Equal(1, PlayerPrefs.GetInt("HungarTutorial"));
		game.Run("wait 5");
		Assert.Equal("Hangar", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheHangarLessonOffersTheTurretWhoseBuyingLeadsToTheSniperLesson()
	{
		var game = Game.Start("Hangar", "{\"HungarTutorial\": 1}");
		game.Run("click UpgradeButton");
		Assert.Contains("TechnoName: Turret", Session.Screen());
		// At step 1 the hangar offers the turret and the first technology row cannot be chosen.
		Assert.False(Game.Get<TechnoListElement>("Techno0").Interactable);

		game.Run("click TechnoBuyButton", "click TechnoClose", "click PolygonButton", "wait 1");

		Assert.Contains("ControlHintTitle: Use the binoculars to aim from afar", Session.Screen());
		// Buying the turret and going to the polygon saves 6 and starts the sniper lesson.
		Assert.Equal(6, PlayerPrefs.GetInt("HungarTutorial"));
	}

	[Fact]
	public void TheSniperLessonLocksTheZoomUnlocksFireAndSavesSeven()
	{
		var game = Game.Start("Polygon", "{\"HungarTutorial\": 6}");
		game.Run("wait 1", "click ControlHint", "wait 2");
		Assert.Contains("SniperButtonMessageText: Tap the binoculars to zoom in", Session.Screen());
		Assert.True(Session.Find("Border1").activeSelf);
		// Firing is locked until the zoom is on and the tank turned; the binocular button locks
		// once zoomed.
		Assert.False(Session.Find("ShotButton").GetComponent<ShotButton>().Interactable);

		game.Run("click BinocularsButton", "wait 0.1");
		Assert.False(Session.Find("BinocularsButton").GetComponent<Button>().interactable);
		game.Run("drag Joystick -40 0", "wait 1", "release Joystick", "wait 0.3");
		Assert.True(Session.Find("ShotButton").GetComponent<ShotButton>().Interactable);
		game.Run("click ShotButton", "wait 2.1", "click ShotButton", "wait 2.1");
		Assert.Contains("NotePanelValue: 1/2", Session.Screen());

		game.Run("drag Joystick 40 0", "wait 1.95", "release Joystick", "wait 0.3");
		game.Run("click ShotButton", "wait 2.1", "click ShotButton", "wait 4");
		Assert.Contains("MissionCompleteText: MISSION COMPLETE", Session.Screen());
		Assert.Equal(7, PlayerPrefs.GetInt("HungarTutorial"));
	}

	[Fact]
	public void SlowFramesBringTheGraphicsOfferWhichLowersTheQualityStepByStep()
	{
		var game = Game.Start("Polygon", "{\"Quality_QualityDistance\": 3, \"Quality_TextureQuality\": 3, \"Quality_ShadowDistance\": 2, \"Quality_ShadowResolution\": 1, \"Quality_Resolution\": 2}");
		game.Run("fps 15", "wait 1.5");
		Assert.Contains("GraphicsOfferMessage: The game runs slowly. Lower the graphics quality?", Session.Screen());

		// Accepting lowers settings one step at a time: quality distance within 0.5 s, then
		// texture quality, shadow distance and resolution after each further second.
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
