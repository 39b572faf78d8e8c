using System.Collections.Generic;

namespace MelreDor
{
	/// <summary>
	/// The switches the Android settings screen shows. The screen stores each one in the player
	/// preferences under its key (1 on, 0 off); the game reads them there, and a key with no value
	/// yet counts as its default.
	/// </summary>
	public static class AndroidSettings
	{
		public class ToggleSetting
		{
			public string Key;
			public bool DefaultValue;

			public ToggleSetting(string key, bool defaultValue) {
				Key = key;
				DefaultValue = defaultValue;
			}
		}

		static readonly List<ToggleSetting> s_Settings = new List<ToggleSetting>();

		/// <summary>
		/// Registering a key again replaces its earlier setting, so the intro can run more than once.
		/// </summary>
		public static void RegisterSetting(ToggleSetting setting) {
			s_Settings.RemoveAll(registered => registered.Key == setting.Key);
			s_Settings.Add(setting);
		}

		/// <summary>
		/// The registered settings as the JSON list the native settings screen is opened with, in
		/// the order of registration.
		/// </summary>
		public static string GetSettingsString() {
			return Newtonsoft.Json.JsonConvert.SerializeObject(s_Settings);
		}
	}
}
