// Stand-in for the Unity engine (not Unity's code): Host, the host-facing extras — what the engine's player loop
// and its editor/device would do, for the player program and the tests. Nothing in the game calls these.
//   Reset(dataPath)         a fresh world: every object destroyed now, scene builders, assets and bundles cleared,
//                           input released, Time at 0, loadedLevel 0, PlayerPrefs in the persistentDataPath given
//                           (kept as it is, as a device's) or else in a fresh temp one, Random reseeded (0), log
//                           event handlers removed, device and screen back to the defaults (Handheld, 1024x768 at
//                           160 dpi), quit request cleared, quality settings and the audio listener back to their
//                           start.
//   RegisterScene(i, build) the builder that makes build index i's objects. While it runs (as during a level load
//                           in Unity) Awake/OnEnable wait until it has returned, so it can wire fields first.
//   RegisterAsset(path, o)  what Resources.Load(path) returns. A GameObject registered here becomes a prefab: it
//                           leaves the world (no messages, not found, kept over level loads); Instantiate clones it.
//   RegisterAssetBundle(path, bundle)  what AssetBundle.LoadFromFile(path) returns (fill it with bundle.AddAsset).
//   LoadFirstLevel()        builds level 0 now.
//   RunFrame(dt)            one frame: input snapshot, Time, FixedUpdate steps (and WaitForFixedUpdate), Start,
//                           Update, Invoke timers, coroutines, EngineUpdate of engine components, LateUpdate, OnGUI,
//                           WaitForEndOfFrame coroutines, due destroys, OnApplicationQuit after a Quit, a pending
//                           level load.
//   RunFrames(n, dt)        n frames (stops early once Application.Quit was called).
//   QuitRequested           Application.Quit was called.
//   SetTouches/SetMouse/SetKey  the input of the frames from the next one on (until changed).
//   SetDevice/SetScreen     SystemInfo's device type, model, GPU name and memory; Screen's size and dpi.
//   Pause(paused)           the app going to (or back from) the background: OnApplicationPause(paused) and
//                           OnApplicationFocus(!paused) to every script of the active objects.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
	public static class Host
	{
		static readonly Dictionary<int, Action> s_Scenes = new Dictionary<int, Action>();
		static int s_PendingLevel = -1;
		static AsyncOperation s_PendingOperation;
		static bool s_QuitSent;

		public static bool QuitRequested { get; private set; }

		public static void Reset(string persistentDataPath = null)
		{
			Debug.s_MainThread = Thread.CurrentThread.ManagedThreadId;
			// the old world's handlers hear nothing of its end
			Application.ClearLogHandlers();
			World.Clear();
			ScriptableObject.Reset();
			s_Scenes.Clear();
			Resources.s_Assets.Clear();
			AssetBundle.s_Bundles.Clear();
			s_PendingLevel = -1;
			s_PendingOperation = null;
			QuitRequested = false;
			s_QuitSent = false;
			Input.Reset();
			Time.Reset();
			Application.Reset(persistentDataPath);
			PlayerPrefs.Reset();
			Random.InitState(0);
			QualitySettings.ResetState();
			AudioListener.ResetState();
			SetDevice(DeviceType.Handheld, SystemInfo.k_DefaultModel, SystemInfo.k_DefaultGraphicsDevice);
			SetScreen(1024, 768);
		}

		public static void RegisterScene(int buildIndex, Action build) => s_Scenes[buildIndex] = build;

		public static void RegisterAsset(string path, Object asset)
		{
			ScriptableObject.AwakePending();
			if (asset is GameObject go)
				World.MakeAsset(go);
			Resources.s_Assets[path] = asset;
		}

		public static void RegisterAssetBundle(string path, AssetBundle bundle) => AssetBundle.s_Bundles[path] = bundle;

		public static void LoadFirstLevel() => LoadLevelNow(0);

		public static void RunFrames(int count, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				RunFrame(deltaTime);
		}

		public static void RunFrame(float deltaTime = 1f / 60f)
		{
			Debug.s_MainThread = Thread.CurrentThread.ManagedThreadId;
			ScriptableObject.AwakePending();
			Input.NextFrame();
			Time.Advance(deltaTime);
			Debug.FlushWorkerLogs();

			StartNew();
			float frameDeltaTime = Time.deltaTime;
			Time.deltaTime = Time.fixedDeltaTime;
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				SendToStarted("FixedUpdate");
				Coroutines.Run(Coroutines.Phase.FixedUpdate);
			}
			Time.deltaTime = frameDeltaTime;

			StartNew();
			SendToStarted("Update");
			Invokes.Run();
			Coroutines.Run(Coroutines.Phase.Update);
			foreach (Component c in World.components.ToArray())
				if (!c.m_Destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
					EngineUpdate(c);
			SendToStarted("LateUpdate");
			SendToStarted("OnGUI");
			Coroutines.Run(Coroutines.Phase.EndOfFrame);

			World.ProcessDestroys();
			if (QuitRequested && !s_QuitSent)
			{
				s_QuitSent = true;
				Messages.Broadcast("OnApplicationQuit");
			}
			if (s_PendingLevel >= 0)
			{
				if (s_PendingOperation != null && !s_PendingOperation.allowSceneActivation)
					s_PendingOperation.progress = 0.9f;
				else
					LoadLevelNow(s_PendingLevel);
			}
		}

		static void EngineUpdate(Component c)
		{
			try
			{
				c.EngineUpdate();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		// Start, once, for the scripts that are enabled on active objects and have not started
		static void StartNew()
		{
			foreach (Component c in World.components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed)
				{
					mb.m_Started = true;
					Messages.Send(mb, "Start");
				}
		}

		static void SendToStarted(string message)
		{
			foreach (Component c in World.components.ToArray())
				if (c is MonoBehaviour mb && mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed)
					Messages.Send(mb, message);
		}

		internal static void RequestLevel(int index, AsyncOperation op)
		{
			s_PendingLevel = index;
			s_PendingOperation = op;
		}

		internal static void RequestQuit() => QuitRequested = true;

		// the objects not kept by DontDestroyOnLoad go, then the level's builder makes the new ones
		static void LoadLevelNow(int index)
		{
			AsyncOperation op = s_PendingOperation;
			s_PendingLevel = -1;
			s_PendingOperation = null;
			foreach (GameObject go in World.Roots())
				if (!go.m_Destroyed && !World.dontDestroyOnLoad.Contains(go))
					World.DestroyNow(go);
			Application.loadedLevel = index;
			Time.s_LevelLoadTime = Time.time;
			if (!s_Scenes.TryGetValue(index, out Action build))
				Debug.LogError("Level " + index + " couldn't be loaded: no scene is registered for that build index.");
			else
			{
				World.BeginBuild();
				try
				{
					build();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				finally
				{
					World.EndBuild();
				}
			}
			if (op != null)
			{
				op.progress = 1f;
				op.isDone = true;
			}
		}

		public static void SetTouches(params Touch[] touches) => Input.s_NextTouches = (Touch[])touches.Clone();

		public static void SetMouse(Vector2 position, bool left, bool right = false, bool middle = false)
		{
			Input.s_NextMouse = position;
			Input.s_NextButtons[0] = left;
			Input.s_NextButtons[1] = right;
			Input.s_NextButtons[2] = middle;
		}

		public static void SetKey(KeyCode key, bool held)
		{
			if (held)
				Input.s_NextKeys.Add(key);
			else
				Input.s_NextKeys.Remove(key);
		}

		public static void SetDevice(DeviceType type, string model = null, string graphicsDeviceName = null, int systemMemorySize = 2048)
		{
			SystemInfo.deviceType = type;
			SystemInfo.deviceModel = model ?? SystemInfo.k_DefaultModel;
			SystemInfo.graphicsDeviceName = graphicsDeviceName ?? SystemInfo.k_DefaultGraphicsDevice;
			SystemInfo.systemMemorySize = systemMemorySize;
		}

		public static void SetScreen(int width, int height, float dpi = 160f)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.dpi = dpi;
		}

		public static void Pause(bool paused)
		{
			Messages.Broadcast("OnApplicationPause", paused);
			Messages.Broadcast("OnApplicationFocus", !paused);
		}
	}
}
