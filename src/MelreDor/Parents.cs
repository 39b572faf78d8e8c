using UnityEngine;

namespace MelreDor
{
	/// <summary>
	/// The "for parents" button of the SDK corner. A tap on it opens the parents page behind the
	/// parental lock.
	/// </summary>
	public class Parents : ContentBehaviour
	{
		/// <summary>
		/// The Android setting that switches the button on and off.
		/// </summary>
		public const string ParentsPrefsKey = "for_parents_enabled";

		public string Error { get; protected set; }

		/// <summary>
		/// On unless the setting has been switched off (0); a setting never stored counts as on.
		/// </summary>
		public bool ForParentsEnabled {
			get { return PlayerPrefs.GetInt(ParentsPrefsKey, 1) != 0; }
		}

		public void Clear() {
			Error = null;
			TurnContentOff(false);
		}
	}
}
