/*
 * Walks the hangar shop: buying a tank with enough coins, what the info panel offers for bought,
 * level-locked and unavailable tanks, and refusing a purchase short of coins. Each test clicks by
 * button name and reads the panel text from Session.Screen, with money, level and bought tanks set
 * in prefs.
 */
using Xunit;

public class ShopTests
{
	[Fact]
	public void BuyingATankPaysItsPriceSelectsItAndSurvivesARestart()
	{
		var game = Game.Start("Hangar", "{\"Money\": 2000, \"Level\": 1}");
		game.Run("click ShopButton");
		Assert.Contains("TankName: Recruit\nTankDescription: A reliable starter tank with light armor.\nTankAction: TANK SELECTED", Session.Screen());
		game.Run("click TankRow1");
		Assert.Contains("TankAction: BUY\nBuyPrice: 1500", Session.Screen());

		// Buying takes 1500 of the 2000 coins, leaving 500, selects the new tank and shows the
		// new-tank title.
		game.Run("click BuyButton");

		Assert.Equal(500f, PlayerInfo.Get(PlayerInfo.Param.Money));
		Assert.Contains("TankName: Warden\nTankDescription: A medium tank, faster and better armored than the starter.\nTankAction: TANK SELECTED", Session.Screen());
		Assert.Contains("BoughtTitle: NEW TANK!", Session.Screen());
		// Quitting saves the purchase: after a restart the hangar tank has ID 1 and the bought
		// list holds 0 and 1.
		game.Run("quit");
		game = Game.Restart("Hangar");
		Assert.Equal(1, Game.Get<TankSkinController>("HangarTank(Clone)").TankID);
		game.Run("click ShopButton", "click TankRow1");
		Assert.Contains("TankAction: TANK SELECTED", Session.Screen());
		Assert.Equal(new[] { 0, 1 }, StaticData.BoughtTanks);
	}

	[Fact]
	public void TheInfoPanelOffersOnlyWhatTheTankAllows()
	{
		var game = Game.Start("Hangar", "{\"Money\": 100, \"Level\": 5, \"BoughtTanks\": \"0,2\"}");
		// Tank 2 is bought through prefs, so its row offers Equip with no action text, while row 3
		// cannot be bought at all.
		game.Run("click ShopButton", "click TankRow3");
		Assert.Contains("TankAction: NOT AVAILABLE\nTankRequest: IN THIS VERSION", Session.Screen());
		Assert.False(Session.Find("BuyButton").activeInHierarchy);

		game.Run("click TankRow2");
		Assert.True(Session.Find("EquipButton").activeInHierarchy);
		Assert.DoesNotContain("TankAction", Session.Screen());

		game.Run("click EquipButton");
		Assert.Equal(2, StaticData.PlayerParams.TankID);
		Assert.Contains("TankAction: TANK SELECTED", Session.Screen());
	}

	[Fact]
	public void ALevelLockedTankAsksForTheLevelAndTooLittleMoneyPaysNothing()
	{
		var game = Game.Start("Hangar", "{\"Money\": 1000, \"Level\": 1}");
		game.Run("click ShopButton", "click TankRow2");
		Assert.Contains("TankAction: NOT AVAILABLE\nTankRequest: REQUEST 5 LV", Session.Screen());

		// 1000 coins fall short of the 1500 price, so a popup shows and neither money nor the
		// bought list changes.
		game.Run("click TankRow1", "click BuyButton");

		Assert.Contains("PopupTitle: Not enough coins", Session.Screen());
		Assert.Equal(1000f, PlayerInfo.Get(PlayerInfo.Param.Money));
		Assert.Equal(new[] { 0 }, StaticData.BoughtTanks);
	}
}
