using System;
using System.Collections;
using UnityEngine;

namespace MelreDor
{
	/// <summary>
	/// The cross-promotion icon of the SDK corner. Load fetches the icon's image named by the
	/// Service's promo data; the content is shown once that is complete. A tap on the icon opens
	/// the promo page.
	/// </summary>
	public class Promo : ContentBehaviour
	{
		/// <summary>
		/// The Android setting that switches the promotion on and off.
		/// </summary>
		public const string PromoPrefsKey = "cross_promo_enabled";

		public event Action<Promo, string> OnComplete;
		public event Action<Promo, string> OnError;

		public PromoState State { get; protected set; }
		public string Error { get; protected set; }

		/// <summary>
		/// On unless the setting has been switched off (0); a setting never stored counts as on.
		/// </summary>
		public bool IsEnabled {
			get { return PlayerPrefs.GetInt(PromoPrefsKey, 1) != 0; }
		}

		/// <summary>
		/// Stops a load under way and hides the content, as there is no image to show any more.
		/// </summary>
		public void Clear() {
			StopAllCoroutines();
			State = PromoState.Unknown;
			Error = null;
			TurnContentOff(false);
		}

		public void Load() {
			StopAllCoroutines();
			State = PromoState.Loading;
			StartCoroutine(LoadImage());
		}

		/// <summary>
		/// The answer comes a frame later, as it would over the network.
		/// </summary>
		IEnumerator LoadImage() {
			yield return null;
			PromoData promoData = Controller.Instance.Service.PromoData;
			if (promoData == null || string.IsNullOrEmpty(promoData.ImageUrl)) {
				Fail("The promo data names no image.");
				yield break;
			}
			string error;
			if (PromoServer.Get(promoData.ImageUrl, out error) == null) {
				Fail(error);
				yield break;
			}
			State = PromoState.Complete;
			if (OnComplete != null) { OnComplete(this, "Loaded " + promoData.ImageUrl); }
		}

		void Fail(string error) {
			Error = error;
			State = PromoState.Error;
			if (OnError != null) { OnError(this, error); }
		}
	}
}
