// Stand-in for the Unity engine (not Unity's code): Application — levels by build index (loaded at the end of
// the frame through the builders the host registered), quitting (ends the host's loop), the log events, paths.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		// on the main thread
		public static event LogCallback logMessageReceived;
		// on the thread that logged
		public static event LogCallback logMessageReceivedThreaded;

		static string s_PersistentDataPath;

		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static int targetFrameRate { get; set; } = -1;
		public static int loadedLevel { get; internal set; }

		// the game's data folder (beside the program)
		public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");

		// the folder given to Host.Reset, else a fresh one of its own under the temp folder
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
					Directory.CreateDirectory(s_PersistentDataPath);
				}
				return s_PersistentDataPath;
			}
		}

		// takes effect at the end of the frame
		public static void LoadLevel(int index) => Host.RequestLevel(index, null);

		public static AsyncOperation LoadLevelAsync(int index)
		{
			var op = new AsyncOperation();
			Host.RequestLevel(index, op);
			return op;
		}

		// the host's loop ends after this frame (never the process)
		public static void Quit() => Host.RequestQuit();

		internal static void RaiseLogThreaded(string condition, string stackTrace, LogType type) => logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
		internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

		internal static void ClearLogHandlers()
		{
			logMessageReceived = null;
			logMessageReceivedThreaded = null;
		}

		internal static void Reset(string persistentDataPath)
		{
			s_PersistentDataPath = persistentDataPath;
			if (persistentDataPath != null)
				Directory.CreateDirectory(persistentDataPath);
			loadedLevel = 0;
			targetFrameRate = -1;
		}
	}
}
