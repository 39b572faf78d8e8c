// Stand-in for the Unity engine (not Unity's code): the bridge to Java objects on Android. There is no Java here: calls do nothing and return default values, or a Java object that does nothing.
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => Nothing<T>();
		public T GetStatic<T>(string fieldName) => Nothing<T>();
		public void Dispose() { }

		// a Java object asked for is another that does nothing; any other value is the default
		static T Nothing<T>() => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(null) : default;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
