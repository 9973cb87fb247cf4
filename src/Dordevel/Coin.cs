namespace Dordevel
{
	public class Coin
	{
		/// <summary>
		/// Value is the soft money, Crystal the premium money.
		/// </summary>
		public enum CoinType
		{
			Value, Crystal
		}
	}
}
