namespace Jalvezo.Common
{
	/// <summary>
	/// The ad networks' conversion tracking: a plain stand-in, as this build has no ad service.
	/// Initialize starts tracking; purchases are counted once it has started.
	/// </summary>
	public static class Ad
	{
		private static bool initialized;

		private static int purchaseCount;

		public static void Initialize()
		{
			initialized = true;
		}

		/// <summary>
		/// Reports a completed store purchase.
		/// </summary>
		public static void SendPurchased(Jackpot.Billing.Product product)
		{
			if (!initialized || product == null)
			{
				return;
			}
			purchaseCount++;
		}
	}
}
