// Stand-in for the publisher SDK's phone bridge (the native iOS/Android side): there is no phone
// here, so each call is recorded and printed. The phone's callbacks (web views appearing and
// closing, taps on the SDK corner's icons) reach the Controller by SendMessage to the "MelreDor"
// object; SendCallback makes one, as the phone would.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelreDor
{
	public class Native : MonoBehaviour
	{
		public class Call
		{
			public string Method;
			public string[] Args;
		}

		/// <summary>
		/// Every call made to the bridge, oldest first.
		/// </summary>
		public readonly List<Call> Calls = new List<Call>();

		public bool isPromoWebViewVisible;
		public bool isParentsWebViewVisible;

		public string BundleId {
			get { return "com.example.hairsalon"; }
		}

		public void SendDetailsToCrashLytics(string details) { Record("SendDetailsToCrashLytics", details); }

		public void PlayIntroMovie(string clipName) { Record("PlayIntroMovie", clipName); }

		public void ShowSettings(string settings) { Record("ShowSettings", settings); }

		public void OpenWebView(string url) { Record("OpenWebView", url); }

		public void OpenParentsWebView(string url, bool deferred) { Record("OpenParentsWebView", url, deferred.ToString()); }

		void Record(string method, params string[] args) {
			Calls.Add(new Call { Method = method, Args = args });
			Console.WriteLine("[Native] " + method + "(" + string.Join(", ", args) + ")");
		}

		/// <summary>
		/// What the phone does to reach the game: calls the method on the "MelreDor" object, with
		/// data if given (e.g. "InvokeOnPromoWebViewDidDisappear", "error"; "OnParentsTap").
		/// </summary>
		public static void SendCallback(string method, string data = null) {
			Console.WriteLine("[Native] callback " + method + "(" + data + ")");
			GameObject.Find("MelreDor").SendMessage(method, data);
		}
	}
}
