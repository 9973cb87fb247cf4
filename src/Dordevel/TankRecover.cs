namespace Dordevel
{
	public static class TankRecover
	{
		/// <summary>
		/// Set while the player's tank lies upside down.
		/// </summary>
		public static bool NeedHelp { get; set; }
	}
}
