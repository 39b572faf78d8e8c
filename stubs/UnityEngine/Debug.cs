// Stand-in for the Unity engine (not Unity's code): Debug — each log prints one line to stdout and raises
// Application's log events (logMessageReceived on the main thread; a worker's logs reach it at the next frame).
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		internal static int s_MainThread = Thread.CurrentThread.ManagedThreadId;
		static readonly ConcurrentQueue<(string, string, LogType)> s_FromWorkers = new ConcurrentQueue<(string, string, LogType)>();

		public static void Log(object message) => Write(message, LogType.Log);
		public static void Log(object message, Object context) => Write(message, LogType.Log);
		public static void LogError(object message) => Write(message, LogType.Error);
		public static void LogError(object message, Object context) => Write(message, LogType.Error);
		public static void LogErrorFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Error);

		public static void LogException(Exception exception)
		{
			Emit(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}

		// nothing is drawn here
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }

		// errors (and warnings, assertions) carry the caller's stack, as in the engine; plain logs none
		static void Write(object message, LogType type) => Emit(message == null ? "Null" : message.ToString(), type == LogType.Log ? "" : new System.Diagnostics.StackTrace(2, true).ToString(), type);

		static void Emit(string condition, string stackTrace, LogType type)
		{
			Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
			Application.RaiseLogThreaded(condition, stackTrace, type);
			if (Thread.CurrentThread.ManagedThreadId == s_MainThread)
				Application.RaiseLog(condition, stackTrace, type);
			else
				s_FromWorkers.Enqueue((condition, stackTrace, type));
		}

		// at the start of a frame: the workers' logs to logMessageReceived
		internal static void FlushWorkerLogs()
		{
			while (s_FromWorkers.TryDequeue(out var entry))
				Application.RaiseLog(entry.Item1, entry.Item2, entry.Item3);
		}
	}
}
