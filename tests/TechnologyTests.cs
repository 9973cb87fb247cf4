/*
 * Exercises technology upgrades in the hangar: buying a level, its delivery timed by the
 * synchronized clock, rushing it with crystals, equipping with the stat bar animation, and the
 * action the info panel offers. Running deliveries are set through StaticData.TechnologyDelivery,
 * whose Key is the technology index and whose second value is the start time in ticks.
 */
using System;
using Dordevel;
using Xunit;

public class TechnologyTests
{
	[Fact]
	public void ABoughtLevelIsDeliveredInClockTimeAndInstalledWithTheBarAnimation()
	{
		var game = Game.Start("Hangar", "{\"Money\": 1000, \"PremiumMoney\": 10, \"Level\": 1}");
		game.Run("click UpgradeButton");
		Assert.Contains("TechnoLevel: LEVEL 1\nTechnoName: Armor", Session.Screen());
		Assert.Contains("TechnoAction: BUY\nTechnoBuyPrice: 100", Session.Screen());
		Assert.Contains("TechnoStat2Value: 25\nTechnoStat2Delta: +5", Session.Screen());

		game.Run("click TechnoBuyButton");
		Assert.Equal(900f, PlayerInfo.Get(PlayerInfo.Param.Money));
		// The one-minute delivery shows a rush price of 1 crystal.
		Assert.Contains("DeliveryTimer: Arrival: 0:01:00\nTechnoAction: ARRIVAL NOW\nArriveNowPrice: 1", Session.Screen());

		// Moving the clock 61 s ends the delivery, which flags the technology and offers Equip.
		game.Run("call SynchronizedTime.TimeForward 61", "wait 1");
		Assert.Contains("Techno0Warning: !", Session.Screen());
		Assert.Contains("TechnoAction: EQUIP", Session.Screen());
		game.Run("click TechnoEquipButton", "wait 1");
		// A second into the bar animation the value reads 27, between the old 25 and the final 30.
		Assert.Contains("EquipedStatValue: 27", Session.Screen());
		game.Run("wait 1.5");

		Assert.Contains("TechnoLevel: LEVEL 2", Session.Screen());
		Assert.Contains("EquipedLevel: LEVEL 1\nEquipedStatName: Health\nEquipedStatValue: 30\nEquipedStatDelta: +5", Session.Screen());
		Assert.Equal(1, StaticData.Technologies[0][0]);
	}

	[Fact]
	public void TheInfoPanelShowsTheFirstStateThatApplies()
	{
		// Prefs put technology 0 at level 3, technology 2 at level 1 and technology 3 among the
		// delivered, and technology 1 is made the running delivery, so each row shows a different
		// action.
		var game = Game.Start("Hangar", "{\"Level\": 1, \"Technologies\": \"3,0,1,0,0\", \"TechnologiesDelivered\": \"3:0\"}");
		StaticData.TechnologyDelivery = new ValueTriple<int, long, int>(1, SynchronizedTime.Time.Ticks, 0);
		game.Run("click UpgradeButton");
		Assert.Contains("TechnoAction: MAX LEVEL", Session.Screen());
		game.Run("click Techno1");
		Assert.Contains("TechnoAction: ARRIVAL NOW", Session.Screen());
		game.Run("click Techno2");
		Assert.Contains("TechnoAction: NOT AVAILABLE\nTechnoRequest: REQUEST 3 LV", Session.Screen());
		game.Run("click Techno3");
		Assert.Contains("TechnoAction: EQUIP", Session.Screen());
		game.Run("click Techno4");
		Assert.Contains("TechnoAction: BUY", Session.Screen());

		// Only one delivery runs at a time: buying another shows a popup and the running one
		// stays.
		game.Run("click TechnoBuyButton");
		Assert.Contains("PopupTitle: Delivery in progress", Session.Screen());
		Assert.Equal(1, StaticData.TechnologyDelivery.Key);
	}

	[Fact]
	public void AnExpiredDeliveryIsDeliveredOnceAndDuplicatesAreDropped()
	{
		Game.Start("Hangar", "{\"TechnologiesDelivered\": \"2:0,2:0\"}");
		// Started 61 s ago, this delivery has run out: it is appended once after the list, whose
		// duplicate is dropped, and the running slot is cleared.
		StaticData.TechnologyDelivery = new ValueTriple<int, long, int>(1, SynchronizedTime.Time.AddSeconds(-61).Ticks, 0);

		TechnoWindow.CheckDelivery();

		Assert.Null(StaticData.TechnologyDelivery);
		Assert.Equal(2, StaticData.TechnologiesDelivered.Count);
		Assert.Equal(2, StaticData.TechnologiesDelivered[0].Key);
		Assert.Equal(1, StaticData.TechnologiesDelivered[1].Key);
	}

	[Fact]
	public void RushingADeliveryCostsACrystalPer360SecondsLeftPlusOne()
	{
		var game = Game.Start("Hangar", "{\"PremiumMoney\": 8, \"Level\": 6, \"Technologies\": \"0,0,2,0,0\"}");
		// Started 1000 s ago with 2600 s (0:43:20) left: 2600 / 360 = 7.2, rounded down to 7, plus
		// 1 gives 8 crystals, all the player has.
		StaticData.TechnologyDelivery = new ValueTriple<int, long, int>(2, SynchronizedTime.Time.AddSeconds(-1000).Ticks, 0);
		game.Run("click UpgradeButton", "click Techno2");
		Assert.Contains("DeliveryTimer: Arrival: 0:43:20\nTechnoAction: ARRIVAL NOW\nArriveNowPrice: 8", Session.Screen());

		game.Run("click ArriveNowButton");

		Assert.Equal(0f, PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
		Assert.Equal(3, StaticData.Technologies[0][2]);
		// A delivery begun now costs crystals the player no longer has, so the level stays 0.
		StaticData.TechnologyDelivery = new ValueTriple<int, long, int>(1, SynchronizedTime.Time.Ticks, 0);
		game.Run("click Techno1", "click ArriveNowButton");
		Assert.Contains("PopupTitle: Not enough crystals", Session.Screen());
		Assert.Equal(0, StaticData.Technologies[0][1]);
	}
}
