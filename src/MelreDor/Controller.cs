/*
 * Owns one persistent root GameObject that creates and parents the analytics, lock, parents,
 * promo, native, service and settings children, then decides when settings, for-parents and promo
 * content show or hide. OnApplicationStart runs its body only while State is Unknown and wires
 * Promo and Service callbacks, so promo data flows Service.Load, OnServiceComplete, Promo.Load,
 * OnPromoComplete, TurnPromoContentOn. ShowGUI and HideGUI move State to Visible or Hidden, and
 * each Turn...On method displays content only while State is Visible. Native web-view callbacks
 * record which web view is open, fade audio, and run reloads that OnApplicationPause deferred
 * until the view closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace MelreDor
{
	public class Controller : MonoBehaviour
	{
		public delegate void DeferOpenWebCallback(string url);
		/// <summary>
		/// Backing field for Instance; it is null until the first access made while playing.
		/// </summary>
		protected static Controller s_Instance = null;
		public static Controller Instance {
			get {
				// Creation happens only in play mode and before OnApplicationQuit has set
				// IsQuitting, so a late access during shutdown returns the current value (possibly
				// null) instead of spawning new objects. The "Lock" child gets no component here.
				if (IsPlaying && !IsQuitting && s_Instance == null) {
					s_Instance = new GameObject("MelreDor").AddComponent<Controller>();
					Analytics analytics = new GameObject("Analytics").AddComponent<Analytics>();
					GameObject gameLock = new GameObject("Lock");
					Parents parents = new GameObject("Parents").AddComponent<Parents>();
					Promo promo = new GameObject("Promo").AddComponent<Promo>();
					Native native = new GameObject("Native").AddComponent<Native>();
					Service service = new GameObject("Service").AddComponent<Service>();
					Settings settings = new GameObject("Settings").AddComponent<Settings>();

					analytics.transform.parent = s_Instance.transform;
					gameLock.transform.parent = s_Instance.transform;
					parents.transform.parent = s_Instance.transform;
					promo.transform.parent = s_Instance.transform;
					native.transform.parent = s_Instance.transform;
					service.transform.parent = s_Instance.transform;
					settings.transform.parent = s_Instance.transform;
					// Only the root is marked; the seven children survive scene loads because they
					// were parented to it just above.
					DontDestroyOnLoad(s_Instance);
				}
				return s_Instance;
			}
		}

		public static string InstanceAssetPath {
			get { return "Assets/MelreDor/Resources/MelreDor.prefab"; }
		}

		public static string InstanceResourcePath {
			get { return "MelreDor"; }
		}

		public static bool IsPlaying {
			get { return Application.isPlaying; }
		}

		public static bool IsQuitting { get; protected set; }

		/// <summary>
		/// Each component accessor below looks for the first matching component on this object or
		/// its children and keeps it once found; a miss returns null and is searched for again on
		/// the next access.
		/// </summary>
		[NonSerialized]
		protected Analytics m_Analytics;
		public Analytics Analytics {
			get {
				m_Analytics = m_Analytics ?? GetComponentInChildren<Analytics>();
				return m_Analytics;
			}
			set { m_Analytics = value; }
		}

		[NonSerialized]
		protected Native m_Native;
		public Native Native {
			get {
				m_Native = m_Native ?? GetComponentInChildren<Native>();
				return m_Native;
			}
		}

		[NonSerialized]
		protected Settings m_Settings;
		public Settings Settings {
			get {
				m_Settings = m_Settings ?? GetComponentInChildren<Settings>();
				return m_Settings;
			}
		}
		[NonSerialized]
		protected Parents m_Parents;
		public Parents Parents {
			get {
				m_Parents = m_Parents ?? GetComponentInChildren<Parents>();
				return m_Parents;
			}
		}

		[NonSerialized]
		private NorvoRa.ProductInfo m_ProductInfo;
		public NorvoRa.ProductInfo ProductInfo{
			get{
				// Uses the bool conversion of ProductInfo, so the lookup by Native.BundleId is
				// repeated whenever the cached value tests false.
				if(!m_ProductInfo){
					m_ProductInfo =  NorvoRa.PlatformUtil.GetActiveProductInfo(Native.BundleId);
				}
				return m_ProductInfo; 
			}
		}

		public bool SettingsEnabled {
			get { return Application.platform == RuntimePlatform.Android; }
		}

		public bool ParentsEnabled { 
			get {
				// The this == null test uses Unity's overloaded equality, so a destroyed
				// controller reports false instead of touching its children.
				if (this == null || ProductInfo == null || Parents == null) { return false; }
				// Both the product flag and the Parents component's own flag must be set.
				return ProductInfo.ParentsEnabled && Parents.ForParentsEnabled;
			}
		}

		[NonSerialized]
		protected Promo m_Promo;
		public Promo Promo {
			get {
				m_Promo = m_Promo ?? GetComponentInChildren<Promo>();
				return m_Promo;
			}
		}

		public bool PromoEnabled {
			get {
				// Without product info, promo is treated as off.
				if (ProductInfo == null) { return false; }
				return ProductInfo.PromoEnabled;
			}
		}

		[NonSerialized]
		protected Service m_Service;
		public Service Service {
			get {
				m_Service = m_Service ?? GetComponentInChildren<Service>();
				return m_Service;
			}
		}

		public ServiceMode ServiceMode {
			get {
				// Goes through Instance, so reading this property in play mode can create the
				// controller hierarchy.
				if (Instance == null || Instance.Native == null)
				{
					return ServiceMode.Unknown;
				}
				// Fetches product info again rather than using the cached ProductInfo, then maps
				// the name of CrossPromoAPI onto ServiceMode; Enum.Parse throws if no member has
				// that name.
				return ParseEnum<ServiceMode> (NorvoRa.PlatformUtil.GetActiveProductInfo (Instance.Native.BundleId).CrossPromoAPI.ToString ());
			}
		}
		/// <summary>
		/// Moves Unknown to Starting to Started in OnApplicationStart, then Visible or Hidden
		/// through ShowGUI and HideGUI.
		/// </summary>
		public ControllerState State { get; protected set; }
		public static T ParseEnum<T>(string value) 
		{
			// Matching ignores case, so "abc" and "ABC" resolve to the same member.
			return (T)Enum.Parse(typeof(T), value, true);
		}

		#region Unity Hooks

		public void OnApplicationQuit()
		{
			// Stops the Instance getter from rebuilding the hierarchy while Unity tears objects
			// down on quit.
			IsQuitting = true;
		}

		public void OnEnable()
		{
		}
		
		public void OnDisable()
		{
		}

		#endregion

		#region Native Callback Hooks

		public event Action OnPromoWebViewWillAppear;
		public event Action OnPromoWebViewDidDisappear;

		public event Action OnParentsWebViewWillAppear;
		public event Action OnParentsWebViewDidDisappear;

		public event Action OnWebViewDidDisappear;
		public event Action OnWebViewDidAppear;
		public event WebNavigationCallback OnWebNavigation;
		public event DeferOpenWebCallback DeferOpenWebView;

		public delegate void WebNavigationCallback(string url);

		public void InvokeOnWebViewWillAppear(string data) {
			DebugUtil.Log("Received a call for InvokeOnWebViewWillAppear. " + data);
			// Raises OnWebViewDidAppear, the general appear event, then fades game audio out.
			if (OnWebViewDidAppear != null) { OnWebViewDidAppear(); }
			StartCoroutine(PauseAudio());
		}

		public void InvokeOnWebViewDidDisappear(string data) {
			DebugUtil.Log("Received a call for InvokeOnWebViewDidDisappear. " + data);
			if (OnWebViewDidDisappear != null) { OnWebViewDidDisappear(); }
			StartCoroutine(ResumeAudio());
		}

		public void InvokeOnPromoWebViewWillAppear(string data) {
			DebugUtil.Log("Received a call for InvokeOnPromoWebViewWillAppear. " + data);
			// The visibility flag is set before subscribers run, so handlers and
			// OnApplicationPause see the view as open.
			Native.isPromoWebViewVisible = true;
			if (OnPromoWebViewWillAppear != null) { OnPromoWebViewWillAppear(); }
			InvokeOnWebViewWillAppear (data);
		}
		public void InvokeOnParentsWebViewWillAppear(string data) {
			DebugUtil.Log ("Received a call for InvokeOnParentsWebViewWillAppear. " + data);
			Native.isParentsWebViewVisible = true;
			if (OnParentsWebViewWillAppear != null) { OnParentsWebViewWillAppear (); }
			InvokeOnWebViewWillAppear (data);
		}

		public void InvokeOnPromoWebViewDidDisappear(string data) {
			DebugUtil.Log ("Received a call for InvokeOnPromoWebViewDidDisappear. " + data);
			// A reload requested by OnApplicationPause while the view was open, or an "error"
			// result, forces fresh promo content; the flag is cleared first so it fires once.
			if (this.ShouldReloadPromoAfterWebViewClose || data == "error") {
				ShouldReloadPromoAfterWebViewClose = false;
				ReloadPromoContent(true);
			}
			Native.isPromoWebViewVisible = false;
			if (OnPromoWebViewDidDisappear != null) { OnPromoWebViewDidDisappear(); }
			InvokeOnWebViewDidDisappear (data);
		}

		public void InvokeOnParentsWebViewDidDisappear(string data) {
			DebugUtil.Log("Received a call for InvokeOnParentsWebViewDidDisappear. " + data);
			// Same deferred-reload rule as the promo view; a forced reload also clears Parents
			// before showing it again.
			if (ShouldReloadParentsAfterWebViewClose || data == "error") {
				ShouldReloadParentsAfterWebViewClose = false;
				ReloadParentsContent(true);
			}
			Native.isParentsWebViewVisible = false;
			if (OnParentsWebViewDidDisappear != null) { OnParentsWebViewDidDisappear(); }
			InvokeOnWebViewDidDisappear (data);
		}

		IEnumerator PauseAudio() { 
			// Waits one frame before fading.
			yield return null;
			// Starts from full volume, not the current one, and drops 0.05 every 0.05 s, so the
			// fade takes about 20 steps or roughly one second.
			float vol = 1.0f;
			while (vol > 0f) {// speed has to be adjusted proportionaly!
				vol -= 0.05f;
				AudioListener.volume = vol;
				yield return new WaitForSeconds (0.05f);
			}
		}

		IEnumerator ResumeAudio() {
			yield return null;
			// Mirror of PauseAudio: rises from silence in 0.05 steps every 0.05 s until past full
			// volume, about one second.
			float vol = 0.0f;
			while (vol <= 1f) {// speed has to be adjusted proportionaly!
				vol += 0.05f;
				AudioListener.volume = vol;
				yield return new WaitForSeconds (0.05f);
			}
		}

		#endregion

		#region Reload Content Logic

		private bool IsExpired {
			get {
				float lastTs = this.Service.Timestamp;
				float nowTs = Time.realtimeSinceStartup;
				float diff = nowTs - lastTs;
				float expiryTime = (2 * 60.0f); // 2 minutes.
				// Compares Service.Timestamp with seconds since startup; for example, timestamp 30
				// and now 200 give 170 > 120, so the data counts as expired.
				return diff > expiryTime;
			}
		}

		/// <summary>
		/// Set by OnApplicationPause when a resume happens while the matching web view is open;
		/// consumed by the DidDisappear callbacks.
		/// </summary>
		private bool ShouldReloadPromoAfterWebViewClose { set; get; }
		private bool ShouldReloadParentsAfterWebViewClose { set; get; }

		private void ReloadSettingsContent() {
			// Visible shows settings without animation; any other state hides them.
			if (this.State == ControllerState.Visible) {
				TurnSettingsContentOn(false);
			} else {
				TurnSettingsContentOff(false);
			}
		}

		private void ReloadParentsContent(bool forceReload = false) {
			if (this.State == ControllerState.Visible) {
				// Both branches show content animated; forcing only adds a Clear of Parents
				// beforehand.
				if (forceReload) {
					this.Parents.Clear ();
					TurnParentsContentOn (true);
				} else {
					TurnParentsContentOn (true);
				}
			} else {
				TurnParentsContentOff (false);
			}
		}

		private void ReloadPromoContent(bool forceReload = false) {
			// With Promo disabled nothing is reloaded or hidden here.
			if (!this.Promo.IsEnabled) {
				return;
			}
			
			if (this.State == ControllerState.Visible) {
				if (IsExpired || forceReload) {
					DebugUtil.Log("Reload promo Content, forceReload: " + forceReload + ", IsExpired: " + IsExpired);
					// Clears both stages and reloads the service; the icon appears later through
					// OnServiceComplete, Promo.Load and OnPromoComplete, not in this call.
					this.Promo.Clear();
					this.Service.Clear();
					this.Service.Load();
				} else {
					// Data is fresh, so the already loaded promo is shown.
					TurnPromoContentOn(true);
				}
			} else {
				TurnPromoContentOff(false);
			}
		}

		#endregion

		private static string PlayerPrefsNumberOfLaunchesKey = "numberOfLaunches";
		private static string MixPanelPropertyNumberOfLaunchesCountKey = "count";

		public void SendEventAppStarted ()
		{
			// On first launch the counter starts at 0, so the first tracked count is 1, the next
			// launch sends 2, and so on.
			if (!PlayerPrefs.HasKey (PlayerPrefsNumberOfLaunchesKey)) {
				PlayerPrefs.SetInt (PlayerPrefsNumberOfLaunchesKey, 0);
			}
			int numberOfLaunches = PlayerPrefs.GetInt (PlayerPrefsNumberOfLaunchesKey);
			numberOfLaunches++;
			PlayerPrefs.SetInt (PlayerPrefsNumberOfLaunchesKey, numberOfLaunches);
			// Writes the updated count to disk now, so a crash later in the session still keeps
			// it.
			PlayerPrefs.Save ();

			Analytics.TrackEvent (NorvoRa.MixpanelConstants.EventAppStarted, new Dictionary<string, object>() {
				{MixPanelPropertyNumberOfLaunchesCountKey, numberOfLaunches}
			});
		}

		public void ShowGUI(bool animated) {

			// Does the one-time setup on the first call; later calls skip it because State is no
			// longer Unknown.
			OnApplicationStart ();
			// State must be Visible before the reloads, since each Turn...On method shows content
			// only in that state; during OnApplicationStart State is Starting, so its own turn-on
			// calls only log.
			State = ControllerState.Visible;
			ReloadParentsContent (false);
			ReloadSettingsContent();
			ReloadPromoContent();
		}

		public void HideGUI(bool animated) {
			DebugUtil.Log ("Controller.HideGUI()");
			// Set first so callbacks that arrive later, such as OnPromoComplete, no longer turn
			// content on.
			State = ControllerState.Hidden;
			TurnSettingsContentOff(animated);
			TurnParentsContentOff(animated);
			TurnPromoContentOff(animated);
		}

		private void OnApplicationFocus(bool focusStatus) {
			DebugUtil.Log (string.Format ("Controller.OnApplicationFocus(OnApplicationFocu{0})", focusStatus));
		}

		private void OnApplicationPause(bool paused) {

			DebugUtil.Log("Controller.OnApplicationPause(" + paused + ").ControllerState: " + State);
			// Pause and resume are ignored unless the GUI is visible.
			if (this.State == ControllerState.Visible) {
				if (paused) {				
					TurnPromoContentOff(false);
					// An open for-parents web view keeps its content so it is not rebuilt
					// underneath the view.
					if (!Native.isParentsWebViewVisible) {
						DebugUtil.Log ("Controller.OnApplicationPause-> IS PARENTS WEB VIEW VISIBLE => NO - Turn Content Off!");
						TurnParentsContentOff (false);
					}
				} else {
					if(Native.isParentsWebViewVisible || Native.isPromoWebViewVisible ){
						// Keeps the game silent while a web view is still open after resume;
						// ResumeAudio restores sound when the view closes.
						AudioListener.volume = 0f;
					}
					if(Native.isParentsWebViewVisible){
						DebugUtil.Log("Controller.OnApplicationPause-> For parents IS VISIBLE");
						this.ShouldReloadParentsAfterWebViewClose = true;
					}
					else if (Parents.ForParentsEnabled) {
						DebugUtil.Log ("Controller.OnApplicationPause-> turn for parents content on");
						TurnParentsContentOn (false);
					} else {
						DebugUtil.Log ("Controller.OnApplicationPause-> turn for parents content off");
					    TurnParentsContentOff (false);
					}
					if (Native.isPromoWebViewVisible) {
						//ReloadPromoContent will be called after web view is closed
						DebugUtil.Log("Controller.OnApplicationPause-> ShouldReloadPromoAfterWebViewClose=>TRUE");
						this.ShouldReloadPromoAfterWebViewClose = true;
					} else {
						DebugUtil.Log("Controller.OnApplicationPause-> ReloadPromoContent");
						if (Promo.IsEnabled) {
							// Forces a reload when there is no promo data or its image URL is null
							// or empty; otherwise ReloadPromoContent reloads only if the data has
							// expired.
							ReloadPromoContent(this.Service.PromoData ==  null || this.Service.PromoData.ImageUrl == null || this.Service.PromoData.ImageUrl.Length == 0);
						} 
						else {
							TurnPromoContentOff(false);
						}
					}
					ReloadSettingsContent();
				}
			} else {
				DebugUtil.Log("Controller.OnApplicationPause(" + paused + ")Do Nothing");
			}
		}

		public void OnApplicationStart()
		{
			DebugUtil.Log(string.Format("Controller.OnApplicationStart(). ControllerState: {0}", State));
			// The state guard makes the event subscriptions below happen once, so handlers are
			// never added twice.
			if (this.State == ControllerState.Unknown) {
				State = ControllerState.Starting;

				SendEventAppStarted ();

				// Passes the app-closed event to Analytics.TimeEvent at start-up.
				Analytics.TimeEvent(NorvoRa.MixpanelConstants.EventAppClosed);

				DebugUtil.Log("Controller.OnApplicationStart.TurnSettingsContentOn");
				TurnSettingsContentOn(true);

				Promo.Clear();
				Promo.OnComplete += OnPromoComplete;
				Promo.OnError += OnPromoError;

				Service.Clear();
				Service.OnComplete += OnServiceComplete;
				Service.OnError += OnServiceError;

				if (ParentsEnabled) {
					DebugUtil.Log ("Controller.OnApplicationStart.TurnParentsContentOn");
					TurnParentsContentOn (true);
				}

				DebugUtil.Log(string.Format("Promo is enabled: {0}. Will{1}call this.Service.Load()", PromoEnabled, PromoEnabled ? " " : " not "));
				if (Promo.IsEnabled) {
					this.Service.Load();
				} 
				this.State = ControllerState.Started;
			}
		}

		private void OnSettingsTap() {
			// The gesture initializer lives only while the parental lock is up and is destroyed in
			// the callback whichever way the lock ends.
			GameObject androidGesturesPrefab = Resources.Load<GameObject>("AndroidGestures/AK Finger Gestures Initializer");
			GameObject androidGestures = Instantiate (androidGesturesPrefab);
			Analytics.TrackEvent(NorvoRa.MixpanelConstants.EventSettingsClicksHomeScreenIcon);
			ParentalLock.Show((bool success) => {
				if (success) {
					// The lock result is tracked with "yes" or "no" and the settings context
					// before acting on it.
					Analytics.TrackEvent ("Lock Screen - Impression", new Dictionary<string, object> () {
						{ "unlocks", "yes" },
						{ "context", "settings" }
					});
					string url = AndroidSettings.GetSettingsString ();
					DebugUtil.Log ("Showing settings for " + url);
					Native.ShowSettings(url);
				} else {
					Analytics.TrackEvent("Lock Screen - Impression", new Dictionary<string, object>() {
						{"unlocks", "no"},
						{"context", "settings"}
					});
				}
				DestroyImmediate (androidGestures);
			});
		}

		private void OnParentsTap() {
			DebugUtil.Log("Controller->OnParentsTap().");
			Analytics.TrackEvent(NorvoRa.MixpanelConstants.EventForParentsClicksHomeScreenIcon);

			GameObject androidGesturesPrefab = Resources.Load<GameObject>("AndroidGestures/AK Finger Gestures Initializer");
			GameObject androidGestures = Instantiate (androidGesturesPrefab);
			// Same lock flow as OnSettingsTap; a success opens the product's for-parents URL in
			// the native web view.
			ParentalLock.Show((bool success) => {
				if (success) {
					Analytics.TrackEvent ("Lock Screen - Impression", new Dictionary<string, object> () {
						{ "unlocks", "yes" },
							{ "context", "for parents" }
					});
					Native.OpenParentsWebView(this.ProductInfo.ParentsUrl, false);
				} else {
					Analytics.TrackEvent("Lock Screen - Impression", new Dictionary<string, object>() {
						{"unlocks", "no"},
							{"context", "for parents"}
					});
				}
				DestroyImmediate (androidGestures);
			});
		}

		private void OnParentsDeferred(string url) {
			if (DeferOpenWebView != null && DeferOpenWebView.GetInvocationList().Length > 0) {
				// The url argument is not used; subscribers always get ProductInfo.ParentsUrl.
				DeferOpenWebView(this.ProductInfo.ParentsUrl);
			}
		}

		private void OnParentsComplete(Parents parents) {
			TurnParentsContentOn(true);
		}

		private void OnParentsError(Parents parents) {
			DebugUtil.Log ("Controller.OnParaentsError: " + parents.Error);
			TurnParentsContentOff(false);
		}

		private void OnPromoTap(string data) {
			DebugUtil.Log ("Controller->OnPromoTap()");
			Analytics.TrackEvent(NorvoRa.MixpanelConstants.EventXPromoClicksHomeScreenIcon);
			// The tap data is ignored; the page URL comes from the loaded service promo data.
			Native.OpenWebView(this.Service.PromoData.PageUrl);
		}

		private void OnPromoComplete(Promo promo, string message) {
			DebugUtil.Log ("OnPromoComplete");
			this.TurnPromoContentOn(true);
		}

		private void OnPromoError(Promo promo, string error) {
			if (promo != null) {
				// When a Promo is passed, its Error replaces the message string.
				error = promo.Error;
			}
			DebugUtil.Log ("Controller.OnPromoError: " + error);
			this.TurnPromoContentOff(false);
		}

		private void OnServiceComplete(Service service) {
			DebugUtil.Log ("Controller.OnServiceComplete()");
			// Service data is ready, so the promo content is loaded next; its completion shows the
			// icon.
			this.Promo.Load();
		}

		private void OnServiceError(Service service) {
			// A service failure is only logged; no promo load follows, so the icon stays as it
			// was.
			DebugUtil.Log ("Controller.OnServiceError: " + service.Error);
		}

		private void TurnSettingsContentOn(bool animated) {
			DebugUtil.Log ("Controller.TurnSettingsContentOn: ");
			// Off any platform other than Android, settings are forced off without animation.
			if (!SettingsEnabled) {
				Settings.TurnContentOff(false);
				return;
			}
			
			if (this.State == ControllerState.Visible) {
				Settings.TurnContentOn(animated);
				DebugUtil.Log("Controller.TurnSettingsContentOn: 0");
			} else {
				DebugUtil.Log("ControllerState not right for showing settings: " + this.State);
			}
		}

		private void TurnSettingsContentOff(bool animated) {
			Settings.TurnContentOff(SettingsEnabled ? animated : false);
		}

		private void TurnParentsContentOn(bool animated) {
			if (!ParentsEnabled) {
				return;
			}
			if (this.State == ControllerState.Visible) {
				this.Parents.TurnContentOn (animated);
				DebugUtil.Log ("Controller.TurnParentsContentOn: 0");
			} else {
				DebugUtil.Log("ControllerState not right for showing Parents: " + this.State);
			}
		}

		private void TurnParentsContentOff(bool animated) {
			this.Parents.TurnContentOff (animated);
		}

		private void TurnPromoContentOn(bool animated) {
			DebugUtil.Log(string.Format("Controller.TurnPromoContentOn({0})",animated));
			DebugUtil.Log("Controller.TurnPromoContentOn=>ControllerState:" + this.State);
			// Both the product-level flag and the Promo component's flag must be on; otherwise
			// promo is hidden at once.
			if (!PromoEnabled || !this.Promo.IsEnabled) {
				this.Promo.TurnContentOff(false);
				return;
			}
			
			if (this.State == ControllerState.Visible) {
				DebugUtil.Log("Controller.TurnPromoContentOn=>Promo.State:" + this.Promo.State);
				// Only a fully loaded promo is shown; any other Promo.State leaves it as is.
				if (this.Promo.State == PromoState.Complete) {
					// Round-trips PromoData through JSON with Service's settings to get a property
					// dictionary, so an impression event carrying the promo fields is sent each
					// time the icon is shown.
					string jsonifiedCSharpPromoData = Newtonsoft.Json.JsonConvert.SerializeObject (this.Service.PromoData, Newtonsoft.Json.Formatting.None, Service.CSharpToJsonSettings);
					Dictionary<string, object> mixpanelJson = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>> (jsonifiedCSharpPromoData);
					Analytics.TrackEvent (NorvoRa.MixpanelConstants.EventXPromoImpressionIconOnHomeScreen, mixpanelJson);
					this.Promo.TurnContentOn (animated);
				}
			} else {
				DebugUtil.Log("ControllerState is not Visible. Promo cant turn content on.");
			}
		}

		private void TurnPromoContentOff(bool animated) {
			DebugUtil.Log(string.Format("Controller.TurnPromoContentOff({0}) => ControllerState: {1}", animated, this.State));
			// Animation is used only when promo is enabled for the product.
			this.Promo.TurnContentOff(PromoEnabled ? animated : false);
		}

		public void OnWebViewCustomLink(string url){
			DebugUtil.Log("MelreDor.Controller -> OnWebViewCustomLink: " + url);
			if (OnWebNavigation != null) {
				// Hands the custom-link URL from the web view to OnWebNavigation subscribers.
				OnWebNavigation.Invoke (url);
			}
		}

		public void ShowParentalLock(Action successAction, Action canceledOrFailedAction)
		{
		}
	}
}
