/*
 * Static logging helpers for the MelreDor code: Log, LogError, LogWarning and LogException each
 * take an optional Unity object as context, and GetStackInfo formats the calling method as
 * namespace, type and method name.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace MelreDor
{
	public class DebugUtil {

		public static readonly string prefix = "TBGrowToolUnity->";

		public static void Log(string message) {
		}

		public static void Log(string message, UnityEngine.Object context) {
		}

		public static void LogError(string message) {
		}

		public static void LogError(string message, UnityEngine.Object context) {
		}

		public static void LogWarning(string message) {
		}

		public static void LogWarning(string message, UnityEngine.Object context) {
		}

		public static void LogException(System.Exception exception) {
		}

		public static void LogException(System.Exception exception, UnityEngine.Object context) {
		}

		public static void LogWithCallerInfo(string message = "") {
		}

		/// <summary>
		/// NoInlining keeps this method in its own stack frame, so frame 1 below is its caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetStackInfo() 
		{ 
			// Frame 0 is GetStackInfo itself; frame 1 is the method that called it.
			StackTrace stackTrace = new StackTrace();           // get call stack
			StackFrame stackFrame = stackTrace.GetFrame(1);  // get calling method name
			Type type = stackFrame.GetMethod().DeclaringType;
			return string.Format("{0}.{1} -> {2}", type.Namespace, type.Name, stackFrame.GetMethod().Name);
		}
	}
}
