/*
 * Keeps each analytics event name as one constant string, so code that sends an event shares the
 * same spelling.
 */
namespace NorvoRa
{
	/// <summary>
	/// The names of the analytics events the SDK sends.
	/// </summary>
	public static class MixpanelConstants
	{
		/// <summary>
		/// Const values are compiled into the code that reads them, so changing one needs that code
		/// rebuilt.
		/// </summary>
		public const string EventAppStarted = "App Started";
		public const string EventAppClosed = "App Closed";
		public const string EventSettingsClicksHomeScreenIcon = "Settings - Clicks Home Screen Icon";
		public const string EventForParentsClicksHomeScreenIcon = "For Parents - Clicks Home Screen Icon";
		public const string EventXPromoClicksHomeScreenIcon = "X-Promo - Clicks Home Screen Icon";
		public const string EventXPromoImpressionIconOnHomeScreen = "X-Promo - Impression Icon On Home Screen";
	}
}
