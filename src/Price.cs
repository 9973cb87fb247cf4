using System;
using Dordevel;

[Serializable]
public class Price
{
	public float Value;
	public Coin.CoinType Type;

	/// <summary>
	/// The same amount to pay: PlayerInfo.Add(-price) takes it from the wallet.
	/// </summary>
	public static Price operator -(Price price)
	{
		var result = new Price();
		result.Value = -price.Value;
		result.Type = price.Type;
		return result;
	}
}
