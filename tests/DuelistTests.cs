/*
 * Checks the bot tank's mind in the duel: finding, chasing and hitting the player, choosing
 * between attack and fetching health, trimming an outside bot's cards, choosing targets, and the
 * arena border test. Situations are built by hitting tanks directly or editing the world's target
 * list, then the bot's chosen target and move marker are read.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DuelistTests
{
	static TankController Tank(string name)
	{
		return Game.Get<TankController>(name);
	}

	[Fact]
	public void LeftAloneTheBotFindsThePlayerAimsAndHitsIt()
	{
		var game = Game.Start("Duel");
		var bot = Tank("BotTank");
		var start = bot.transform.position;

		// Waits in half-second steps, at most 30 of them (15 s of game time), until the player's
		// health first drops below full.
		for (int i = 0; i < 30 && Tank("PlayerTank").health == 1f; i++)
			game.Run("wait 0.5");

		// The player must be hurt but alive, and the bot must have moved over a unit and still aim
		// within 10 degrees of the player's centre.
		Assert.InRange(Tank("PlayerTank").health, 0.01f, 0.99f);
		Assert.True((bot.transform.position - start).magnitude > 1f);
		Assert.Same(Tank("PlayerTank"), Game.Get<TankDuelist>("BotTank").GetAttackTarget());
		var aim = bot.TargettingTransform;
		Assert.InRange(Vector3.Angle(aim.forward, Tank("PlayerTank").center - aim.position), 0f, 10f);
	}

	[Fact]
	public void TheBotAttacksWhenWinningAndRunsForHealthWhenLosing()
	{
		var game = Game.Start("Duel");
		// With the player down 60% the bot's move marker sits on the player; in a fresh game a bot
		// down 80% heads for the health pickup instead.
		Tank("PlayerTank").Hit(Tank("PlayerTank").MaxHealth * 0.6f, Vector3.zero, Vector3.forward, string.Empty);
		game.Run("wait 1.5");
		Assert.Equal(Tank("PlayerTank").center, Session.Find("BotTank_moveTarget").transform.position);

		game = Game.Start("Duel");
		var bot = Tank("BotTank");
		bot.Hit(bot.MaxHealth * 0.8f, Vector3.zero, Vector3.forward, string.Empty);
		game.Run("wait 0.1");
		Assert.Equal(Session.Find("HealthPickup").transform.position, Session.Find("BotTank_moveTarget").transform.position);
	}

	[Fact]
	public void AnOutsideBotKeepsOnlyASkinOfItsOwnTank()
	{
		Game.Start("Duel");
		var bot = new PlayerParams { Name = "Rex", TankID = 1, EquipedCards = new List<int> { 0, 4, 2, 5 } };
		// Init rewrites the list in place: cards 0 and 2 are dropped and 1 is appended after the
		// kept 4 and 5, while a list already holding 1 stays untouched.
		Object.Instantiate((GameObject)Resources.Load("Prefab/Tank")).AddComponent<TankDuelist>().Init(bot, 0.8f, null, false);
		Assert.Equal(new[] { 4, 5, 1 }, bot.EquipedCards);

		var kept = new PlayerParams { Name = "Rex", TankID = 1, EquipedCards = new List<int> { 4, 1, 3 } };
		Object.Instantiate((GameObject)Resources.Load("Prefab/Tank")).AddComponent<TankDuelist>().Init(kept, 0.8f, null, false);
		Assert.Equal(new[] { 4, 1, 3 }, kept.EquipedCards);
	}

	[Fact]
	public void TheBotSkipsItselfAndInactiveTargets()
	{
		Game.Start("Duel");
		var duelist = Game.Get<TankDuelist>("BotTank");
		// Even placed first in the enemy list the bot never picks itself, and once the player is
		// destroyed no target remains and null comes back.
		WorldController.EnemyTargets.Insert(0, Tank("BotTank"));
		Assert.Same(Tank("PlayerTank"), duelist.GetAttackTarget());

		Tank("PlayerTank").Hit(100000f, Vector3.zero, Vector3.forward, string.Empty);
		Assert.Null(duelist.GetAttackTarget());
	}

	[Fact]
	public void TheBorderHoldsPointsBetweenItsFourCorners()
	{
		Game.Start("Duel");

		// Points at 160 on either axis fall outside, while (100, 0, -140) lies inside.
		Assert.True(RandomNavigation.CheckBorder(new Vector3(100f, 0f, -140f)));
		Assert.False(RandomNavigation.CheckBorder(new Vector3(0f, 0f, 160f)));
		Assert.False(RandomNavigation.CheckBorder(new Vector3(0f, 0f, -160f)));
		Assert.False(RandomNavigation.CheckBorder(new Vector3(-160f, 0f, 0f)));
		Assert.False(RandomNavigation.CheckBorder(new Vector3(160f, 0f, 0f)));
	}
}
