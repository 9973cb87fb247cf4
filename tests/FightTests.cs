/*
 * Stages combat in the duel with the bot's mind switched off so it stays put: main-gun kills with
 * smoke, fire and a drop, reload timing, the EMS pulse, ramming, borders, pickups reaching the
 * wallet and the game over window. Most tests act through game.Run commands, a few call Hit or
 * WeaponController directly, and results are read from health, active flags and Session.Screen
 * texts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FightTests
{
	/// <summary>
	/// The duel with its bot holding still, so shots and rams meet it where it stands.
	/// </summary>
	static Session Duel(string prefs = "{}")
	{
		var game = Game.Start("Duel", prefs);
		Game.Get<TankDuelist>("BotTank").enabled = false;
		return game;
	}

	static TankController Tank(string name)
	{
		return Game.Get<TankController>(name);
	}

	[Fact]
	public void MainGunShotsSmokeBurnAndKillTheTargetWhichDrops()
	{
		var game = Duel();
		var bot = Tank("BotTank");
		// Counted before the fight so the kill can be shown to add exactly one item.
		int pickups = CollectableItemsController.ActiveItems.Count;
		// Each click is followed by 2.1 s so the shell lands and the gun reloads; two hits take
		// the bot below 0.65 and show smoke, four show fire.
		game.Run("wait 1", "click ShotButton", "wait 2.1");
		Assert.InRange(bot.health, 0.65f, 0.99f);
		game.Run("click ShotButton", "wait 2.1");
		Assert.InRange(bot.health, 0.3f, 0.65f);
		Assert.True(Session.Find("BotTank/Smoke").activeSelf);
		Assert.False(Session.Find("BotTank/Fire").activeSelf);
		game.Run("click ShotButton", "wait 2.1", "click ShotButton", "wait 2.1");
		Assert.True(Session.Find("BotTank/Fire").activeSelf);

		// Reseeding right before the last shot makes whatever the kill draws at random repeat on
		// every run, so the drop count below holds.
		Random.InitState(1);
		game.Run("click ShotButton", "wait 0.8");

		Assert.False(bot.isActive);
		Assert.Equal(0f, bot.health);
		Assert.True(Session.Find("Explosion_TankDestroy").activeSelf);
		Assert.NotNull(Game.Get<Rigidbody>("BotTank/Head"));
		Assert.Equal(pickups + 1, CollectableItemsController.ActiveItems.Count);
		game.Run("wait 2");
		Assert.Contains("GameOverMessage: The enemy was destroyed\nGameOverButtonMessage: Earned 0", Session.Screen());
		Assert.True(Session.Find("GameOverRight").activeSelf && Session.Find("GameOverLeft").activeSelf);
	}

	[Fact]
	public void EachWeaponWaitsForItsReload()
	{
		var game = Duel();
		var weapons = Game.Get<WeaponController>("PlayerTank");
		// Two clicks at once fire a single shell.
		game.Run("wait 1", "click ShotButton", "click ShotButton", "wait 0.05");
		Assert.Equal(1, Session.Find("BulletController(Clone)").transform.childCount);
		// Read as the share of the reload still left, these values fit a reload of about two
		// seconds: near 1 right after a shot, about half a second later, and 1 again once the
		// click after another second fires anew.
		Assert.InRange(weapons.ShotDelay(Weapon.WeaponPlace.SpecialGun), 0.95f, 1f);

		game.Run("wait 1", "click ShotButton");
		Assert.InRange(weapons.ShotDelay(Weapon.WeaponPlace.SpecialGun), 0.4f, 0.5f);
		game.Run("wait 1", "click ShotButton");
		Assert.Equal(1f, weapons.ShotDelay(Weapon.WeaponPlace.SpecialGun));
	}

	[Fact]
	public void TheEmsPulseSwitchesOffOnlyHostileMachinesInRange()
	{
		Duel();
		var bot = Tank("BotTank");
		var player = Tank("PlayerTank");

		// The first two calls target a tank of the pulse's own faction, the third puts the
		// player's centre beyond radius 10 from the bot; only radius 100 reaches it and stops its
		// physics.
		WeaponController.SingleCheckPowerOff(bot, bot.center, 10f, 5f, DestroybleObject.Faction.Enemy);
		WeaponController.SingleCheckPowerOff(player, player.center, 10f, 5f, DestroybleObject.Faction.Friend);
		WeaponController.SingleCheckPowerOff(bot, player.center, 10f, 5f, DestroybleObject.Faction.Friend);
		Assert.True(bot.GetComponent<TankPhysics>().enabled);
		Assert.True(player.GetComponent<TankPhysics>().enabled);

		WeaponController.SingleCheckPowerOff(bot, player.center, 100f, 5f, DestroybleObject.Faction.Friend);
		Assert.False(bot.GetComponent<TankPhysics>().enabled);
	}

	[Fact]
	public void RammingHurtsBothTanksAndTheTutorialSoftensThePlayersDamage()
	{
		var game = Duel();
		var bot = Tank("BotTank");
		var player = Tank("PlayerTank");
		// The bot is placed straight ahead, so four seconds of forward drive ends in a collision.
		bot.transform.position = new Vector3(0f, 0.05f, -10f);

		game.Run("drag Joystick 0 100", "wait 4");

		Assert.InRange(player.health, 0.5f, 0.99f);
		Assert.InRange(bot.health, 0.5f, 0.99f);
		// In the Polygon scene a hit of 20 costs the player only 0.02 of its health, yet a huge
		// hit still destroys it.
		Game.Start("Polygon");
		Tank("PlayerTank").Hit(20f, Vector3.zero, Vector3.forward, string.Empty);
		Assert.Equal(0.98f, Tank("PlayerTank").health, 3);
		Tank("PlayerTank").Hit(20000f, Vector3.zero, Vector3.forward, string.Empty);
		Assert.False(Tank("PlayerTank").isActive);
	}

	[Fact]
	public void BordersKillWarnAndSteerBack()
	{
		var game = Duel();
		var player = Tank("PlayerTank");
		// Past z -175 a warning counts down, reading 9 after 1.5 s; back at -150 it clears and the
		// tank survives.
		player.transform.position = new Vector3(0f, 0.05f, -175f);
		game.Run("wait 1.5");
		Assert.Contains("WarningMessage: You are leaving the battle zone! 9", Session.Screen());
		player.transform.position = new Vector3(0f, 0.05f, -150f);
		game.Run("wait 10");
		Assert.DoesNotContain("WarningMessage", Session.Screen());
		Assert.True(player.isActive);

		// On the x -175 side the tank is pushed back inside within 1.5 s.
		player.transform.position = new Vector3(-175f, 0.05f, -40f);
		game.Run("wait 1.5");
		Assert.True(player.transform.position.x > -174f);

		player.transform.position = new Vector3(0f, 0.05f, -175f);
		game.Run("wait 10.5");
		Assert.False(player.isActive);
	}

	[Fact]
	public void PickupsHealUpToMaxHealthAndReachTheWalletOnceWhenThePlayerLeaves()
	{
		var game = Duel("{\"Money\": 7, \"Fuel\": 3}");
		var player = Tank("PlayerTank");
		// The small hit lets the health pickup show that healing stops at full.
		player.Hit(10f, Vector3.zero, Vector3.forward, string.Empty);

		game.Run("drag Joystick 0 100", "wait 3.5");

		Assert.Equal(1f, player.health);
		// Pickups count as fight gains first: 50 coins and 5 crystals are recorded while the
		// wallet still holds the 7 from prefs.
		Assert.Equal(50f, GameController.GameStatsCounter.Get(Dordevel.GameStatsCounter.StatType.MoneyGain));
		Assert.Equal(5f, GameController.GameStatsCounter.Get(Dordevel.GameStatsCounter.StatType.PremiunMoneyGain));
		Assert.Contains("FightMedalText: +", Session.Screen());
		Assert.Equal(1, PlayerStatsCounter.GetStat(PlayerStatsCounter.StatType.CollectCoin));
		Assert.Equal(7f, PlayerInfo.Get(PlayerInfo.Param.Money));
		player.transform.position = new Vector3(175f, 0.05f, -40f);
		// After the game over at x 175, GameOverLeft banks the gains: money 7 + 50 = 57, crystals
		// 0 + 5 = 5, fuel 3 to 13.
		game.Run("release Joystick", "wait 2.5", "click GameOverLeft", "wait 0.1");

		Assert.Equal(57f, PlayerInfo.Get(PlayerInfo.Param.Money));
		Assert.Equal(5f, PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
		Assert.Equal(13f, PlayerInfo.Get(PlayerInfo.Param.Fuel));
		// The new round collects nothing, and its game over leaves money at 57, so the gains were
		// banked once.
		Tank("PlayerTank").transform.position = new Vector3(175f, 0.05f, -40f);
		game.Run("wait 2.5", "click GameOverRight", "wait 0.1");
		Assert.Equal(57f, PlayerInfo.Get(PlayerInfo.Param.Money));
	}

	[Fact]
	public void ThePlayersDeathShowsTheGameOverWindowWhoseButtonLeadsToTheHangar()
	{
		var game = Duel();
		Tank("PlayerTank").transform.position = new Vector3(175f, 0.05f, -40f);
		game.Run("wait 2.5");

		// The window pauses by setting timeScale to 0; going to the hangar sets it back to 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("GameOverHead: GAME OVER", Session.Screen());
		Assert.True(Session.Find("GameOverRight").activeSelf && Session.Find("GameOverLeft").activeSelf);
		game.Run("click GameOverRight", "wait 0.1");

		Assert.Equal("Hangar", SceneManager.GetActiveScene().name);
		Assert.Equal(1f, Time.timeScale);
	}
}
