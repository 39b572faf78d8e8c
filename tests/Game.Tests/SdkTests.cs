/*
 * Drives the intro scene through Host, which loads levels and steps frames, then checks the state
 * left on Controller.Instance. That state is read as the calls recorded on its Native bridge, the
 * events on its Analytics, PlayerPrefs, and whether each part's Content child is active. Every
 * test begins with RegisterIntro, which resets the world before registering scenes, and most go
 * through RunIntro, which also runs the intro to level 1. Facade calls and Native.SendCallback
 * then drive the SDK from the game's side and the phone's side.
 */
using System.Collections.Generic;
using System.Linq;
using MelreDor;
using NorvoRa;
using UnityEngine;
using Xunit;

// The intro and the SDK corner: Controller with Parents, Promo, Settings and
// Service, over the phone bridge, analytics, promo server and lock screen stand-ins.
public class SdkTests
{
	// A fresh world is a fresh start of the app: a Quit in an earlier test leaves no quitting flag.
	class AppStart : Controller
	{
		/// <summary>
		/// Deriving from Controller is what lets this helper set IsQuitting back to false.
		/// </summary>
		public static void ClearQuitting() { IsQuitting = false; }
	}

	// A fresh world with the player's intro as level 0 and an empty level 1 (PlayerPrefs in the data
	// folder given, else in a fresh one).
	static void RegisterIntro(string dataFolder = null)
	{
		// The reset comes first, so the cleared flag, assets and scenes below all belong to the
		// new world.
		Host.Reset(dataFolder);
		AppStart.ClearQuitting();
		IntroScene.RegisterAssets();
		Host.RegisterScene(0, IntroScene.Build);
		// Level 1 builds nothing, so reaching it only shows that the intro handed over.
		Host.RegisterScene(1, () => { });
	}

	static Controller RunIntro(string dataFolder = null)
	{
		RegisterIntro(dataFolder);
		Host.LoadFirstLevel();
		// Going by the loader's states in the first test, three frames reach the scissors end and
		// the fourth lets level 1 in.
		Host.RunFrames(4);
		return Controller.Instance;
	}

	static bool Shown(Component part)
	{
		// Find returns null when a part has no child named Content, so such a part throws here
		// rather than reading as hidden.
		return part.transform.Find("Content").gameObject.activeSelf;
	}

	static IEnumerable<string> NativeArgs(Controller sdk, string method)
	{
		// Takes only the first argument of each matching call, in the order the calls were made.
		return sdk.Native.Calls.Where(call => call.Method == method).Select(call => call.Args[0]);
	}

	static Analytics.Event[] Events(Controller sdk, string name)
	{
		return sdk.Analytics.Events.Where(e => e.Name == name).ToArray();
	}

	[Fact]
	public void IntroLoadsLevelOneWithoutAnError()
	{
		RegisterIntro();
		var problems = new List<string>();
		Application.logMessageReceived += (message, stack, type) => {
			// Anything above a plain log or a warning, such as errors and exceptions, is noted so
			// the test fails on it.
			if (type != LogType.Log && type != LogType.Warning) problems.Add(message);
		};
		Host.LoadFirstLevel();
		// The loader's states, one a frame: the fade-in starts the SDK, the scissors end, the fade-out
		// lets the loaded level in.
		Host.RunFrames(3);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Single(Events(Controller.Instance, MixpanelConstants.EventAppStarted));
		Assert.True(Object.FindObjectOfType<IntroLoader>().scissorAnimation.IsPlaying("loader_scissors_end"));
		Host.RunFrame();
		Assert.Equal(1, Application.loadedLevel);
		Assert.Empty(problems);
		// No IntroManager remains, so the intro's objects went with level 0.
		Assert.Null(Object.FindObjectOfType<IntroManager>());
	}

	[Fact]
	public void AnErrorLoggedAfterTheIntroGoesToCrashReportingWithItsStack()
	{
		Controller sdk = RunIntro();
		string stack = null;
		// Each message overwrites stack, so it ends holding the trace of the exception, the last
		// thing logged.
		Application.logMessageReceived += (message, trace, type) => stack = trace;
		Debug.Log("news");
		try {
			throw new System.InvalidOperationException("boom");
		} catch (System.Exception e) {
			Debug.LogException(e);
		}
		Assert.Contains(nameof(AnErrorLoggedAfterTheIntroGoesToCrashReportingWithItsStack), stack);
		// One first argument per call, so the message and then the stack arrive as two separate
		// calls, and the plain log above sends none.
		Assert.Equal(new[] { "InvalidOperationException: boom", stack }, NativeArgs(sdk, "SendDetailsToCrashLytics"));
	}

	[Fact]
	public void AnErrorLoggedByLogErrorGoesToCrashReportingWithTheCallersStack()
	{
		Controller sdk = RunIntro();
		Debug.LogError("bad");
		string[] details = NativeArgs(sdk, "SendDetailsToCrashLytics").ToArray();
		Assert.Equal("bad", details[0]);
		// With no exception to take a trace from, the stack sent still names this test method, so
		// it comes from where LogError was called.
		Assert.Contains(nameof(AnErrorLoggedByLogErrorGoesToCrashReportingWithTheCallersStack), details[1]);
	}

	[Fact]
	public void TheLaunchCountGoesOnInTheNextRunOnTheSameDataFolder()
	{
		// Two runs of the player sharing its data folder, as two launches on a device.
		string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "launches-" + System.Guid.NewGuid().ToString("N"));
		var counts = new List<object>();
		for (int run = 0; run < 2; run++) {
			Controller sdk = RunIntro(folder);
			Facade.OnApplicationStart();
			// Single fails if the extra start logged a second event; the counts read are 1 on the
			// first run and 2 on the second.
			counts.Add(Events(sdk, MixpanelConstants.EventAppStarted).Single().Properties["count"]);
		}
		Assert.Equal(new object[] { 1, 2 }, counts);
	}

	[Fact]
	public void ShowGuiShowsTheCornerWithTheLoadedPromoAndHideGuiHidesIt()
	{
		RegisterIntro();
		// With 4 launches already stored, this launch is expected to read 5.
		PlayerPrefs.SetInt("numberOfLaunches", 4);
		// Started by the intro, and again, but not shown: the promo loads, nothing appears.
		Host.LoadFirstLevel();
		Host.RunFrames(4);
		Controller sdk = Controller.Instance;
		Facade.OnApplicationStart();
		Host.RunFrames(3);
		Assert.Equal(PromoState.Complete, sdk.Promo.State);
		Assert.False(Shown(sdk.Parents) || Shown(sdk.Promo));
		Assert.Empty(Events(sdk, MixpanelConstants.EventXPromoImpressionIconOnHomeScreen));

		Facade.ShowGUI(true);
		Assert.True(Shown(sdk.Parents) && Shown(sdk.Promo));
		// Settings follows SettingsEnabled, while Parents and Promo always show here.
		Assert.Equal(sdk.SettingsEnabled, Shown(sdk.Settings));
		Assert.Equal("http://localhost/promo/page.html", sdk.Service.PromoData.PageUrl);
		Dictionary<string, object> impression = Events(sdk, MixpanelConstants.EventXPromoImpressionIconOnHomeScreen).Single().Properties;
		Assert.Equal("http://localhost/promo/icon.png", impression["image_url"]);
		Assert.Equal("http://localhost/promo/page.html", impression["page_url"]);

		Facade.HideGUI(true);
		Assert.False(Shown(sdk.Parents) || Shown(sdk.Promo) || Shown(sdk.Settings));
		Facade.ShowGUI(true);
		// One launch counted, whatever the number of starts and shows.
		Assert.Equal(5, PlayerPrefs.GetInt("numberOfLaunches"));
		// Convert accepts whatever integer type the count was boxed as.
		Assert.Equal(5L, System.Convert.ToInt64(Events(sdk, MixpanelConstants.EventAppStarted).Single().Properties["count"]));
	}

	[Fact]
	public void SwitchedOffPartsStayHidden()
	{
		Controller sdk = RunIntro();
		PlayerPrefs.SetInt(Parents.ParentsPrefsKey, 0);
		ProductInfo productInfo = sdk.ProductInfo;
		// Parents is switched off by its pref and Promo by the product flag; the promo still loads
		// to Complete while hidden.
		productInfo.PromoEnabled = false;
		Facade.ShowGUI(false);
		Host.RunFrames(3);
		Assert.Equal(PromoState.Complete, sdk.Promo.State);
		Assert.False(Shown(sdk.Parents) || Shown(sdk.Promo));

		// The promo's own pref set to 0 keeps it hidden even with the product flag back on, and
		// Parents shows at once, with no frames run.
		PlayerPrefs.SetInt(Promo.PromoPrefsKey, 0);
		productInfo.PromoEnabled = true;
		PlayerPrefs.SetInt(Parents.ParentsPrefsKey, 1);
		Facade.ShowGUI(false);
		Assert.True(Shown(sdk.Parents));
		Assert.False(Shown(sdk.Promo));
	}

	[Fact]
	public void TapsOnParentsAndSettingsStayBehindTheLockScreen()
	{
		Controller sdk = RunIntro();
		Facade.ShowGUI(false);
		Native.SendCallback("OnParentsTap");
		Native.SendCallback("OnSettingsTap");
		Assert.Empty(NativeArgs(sdk, "OpenParentsWebView").Concat(NativeArgs(sdk, "ShowSettings")));
		// Each locked tap opens nothing but logs an impression with unlocks "no", in the order of
		// the taps.
		Assert.Equal(new[] { "for parents", "settings" },
			Events(sdk, "Lock Screen - Impression").Where(e => (string)e.Properties["unlocks"] == "no").Select(e => (string)e.Properties["context"]));

		// One solved lock lets the next parents tap through to its web view.
		ParentalLock.SolveNext();
		Native.SendCallback("OnParentsTap");
		Assert.Equal(new[] { "http://localhost/parents" }, NativeArgs(sdk, "OpenParentsWebView"));
	}

	[Fact]
	public void WebViewCallbacksFadeTheGameSoundOutAndBack()
	{
		RunIntro();
		Facade.ShowGUI(false);
		Native.SendCallback("InvokeOnParentsWebViewWillAppear", "");
		Host.RunFrames(30);
		// Thirty frames in, the volume is part way through its fade; after 150 frames in all it is
		// at zero.
		Assert.InRange(AudioListener.volume, 0.1f, 0.9f);
		Host.RunFrames(120);
		Assert.True(AudioListener.volume <= 0f);
		Native.SendCallback("InvokeOnParentsWebViewDidDisappear", "");
		Host.RunFrames(150);
		Assert.True(AudioListener.volume >= 1f);
	}

	[Fact]
	public void APromoOlderThanTwoMinutesIsLoadedAgainWhenShown()
	{
		Controller sdk = RunIntro();
		Facade.ShowGUI(false);
		Host.RunFrames(3);
		float loadedAt = sdk.Service.Timestamp;
		Facade.HideGUI(false);
		// At one second a frame this is 100 seconds, under the 120-second limit, so showing keeps
		// the loaded promo.
		Host.RunFrames(100, 1f);
		Facade.ShowGUI(false);
		Assert.Equal(loadedAt, sdk.Service.Timestamp);
		Assert.True(Shown(sdk.Promo));

		Facade.HideGUI(false);
		// Another 21 seconds takes the promo past 120 seconds, so showing hides it until the
		// reload finishes three frames later.
		Host.RunFrames(21, 1f);
		Facade.ShowGUI(false);
		Assert.False(Shown(sdk.Promo));
		Host.RunFrames(3);
		Assert.True(sdk.Service.Timestamp > loadedAt + 120f);
		Assert.True(Shown(sdk.Promo));
	}

	[Fact]
	public void APauseWithThePromoPageOpenReloadsThePromoWhenThePageCloses()
	{
		Controller sdk = RunIntro();
		Facade.ShowGUI(false);
		Host.RunFrames(3);
		float loadedAt = sdk.Service.Timestamp;
		Native.SendCallback("OnPromoTap", "");
		Assert.Equal(new[] { sdk.Service.PromoData.PageUrl }, NativeArgs(sdk, "OpenWebView"));
		Native.SendCallback("InvokeOnPromoWebViewWillAppear", "");
		Host.RunFrames(90);
		Host.Pause(true);
		Host.RunFrame();
		// A pause hides the promo, and resuming neither unmutes nor reloads while the page stays
		// open.
		Assert.False(Shown(sdk.Promo));
		Host.Pause(false);
		Host.RunFrames(3);
		// Still muted and hidden while the page is open.
		Assert.True(AudioListener.volume <= 0f);
		Assert.False(Shown(sdk.Promo));

		Native.SendCallback("InvokeOnPromoWebViewDidDisappear", "");
		Host.RunFrames(3);
		// Only the page closing triggers the reload, which gives a newer timestamp and shows the
		// promo again.
		Assert.True(sdk.Service.Timestamp > loadedAt);
		Assert.True(Shown(sdk.Promo));
	}
}
