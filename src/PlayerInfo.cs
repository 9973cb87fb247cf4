using Dordevel;

/// <summary>
/// The player's wallet, kept in the prefs under the names of Param ("Money", "PremiumMoney", "Fuel").
/// </summary>
public static class PlayerInfo
{
	public enum Param
	{
		Money, PremiumMoney, Fuel
	}

	public static float Get(Param param)
	{
		return SavePrefs.GetFloat(param.ToString());
	}

	public static bool Check(Price price)
	{
		return Check(GetParam(price), price.Value);
	}

	public static bool Check(Param param, float value)
	{
		return Get(param) >= value;
	}

	/// <summary>
	/// A negative price pays.
	/// </summary>
	public static void Add(Price price)
	{
		Add(GetParam(price), price.Value);
	}

	public static void Add(Param param, float value)
	{
		SavePrefs.SetFloat(param.ToString(), Get(param) + value);
	}

	static Param GetParam(Price price)
	{
		return price.Type == Coin.CoinType.Value ? Param.Money : Param.PremiumMoney;
	}
}
