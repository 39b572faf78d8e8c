using System.Collections.Generic;

namespace MelreDor
{
	/// <summary>
	/// The game's way into the SDK. Each call goes to the Controller's hierarchy, which is built on
	/// first use. Controller.Instance is null outside play mode and once quitting has begun, and
	/// the calls do nothing then.
	/// </summary>
	public static class Facade
	{
		public static void OnApplicationStart() {
			Controller controller = Controller.Instance;
			if (controller != null) { controller.OnApplicationStart(); }
		}

		public static void ShowGUI(bool animated) {
			Controller controller = Controller.Instance;
			if (controller != null) { controller.ShowGUI(animated); }
		}

		public static void HideGUI(bool animated) {
			Controller controller = Controller.Instance;
			if (controller != null) { controller.HideGUI(animated); }
		}

		/// <summary>
		/// With flush the event is sent at once instead of with the next batch.
		/// </summary>
		public static void TrackEvent(string eventName, Dictionary<string, object> properties, bool flush) {
			Controller controller = Controller.Instance;
			if (controller != null) { controller.Analytics.TrackEvent(eventName, properties, flush); }
		}

		public static void SendDetailsToCrashLytics(string details) {
			Controller controller = Controller.Instance;
			if (controller != null) { controller.Native.SendDetailsToCrashLytics(details); }
		}

		public static void PlayIntroMovie(string clipName) {
			Controller controller = Controller.Instance;
			if (controller != null) { controller.Native.PlayIntroMovie(clipName); }
		}
	}
}
