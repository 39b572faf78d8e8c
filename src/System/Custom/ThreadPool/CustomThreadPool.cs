/*
 * Static wrapper that lazily creates one shared worker pool on the first RunAsync and queues
 * actions on it. Dispose drops the pool, so the next RunAsync creates a fresh one.
 */
using System;
using UnityEngine;

namespace System.Custom.ThreadPool
{
	public class CustomThreadPool
	{
		public static CustomThreadPoolWorkers<Action> threadPool;
		private static int _processorCount;
		private static int _maxPooledThreads = 2;
		public static int maxPooledThreads {
			get {
				return _maxPooledThreads;
			}
			set {
				_maxPooledThreads = value;
				if (threadPool != null) {
					threadPool.SetThreadPool (_maxPooledThreads);
				}
			}
		}

		public static void RunAsync(Action a)
		{
			if (threadPool == null) {
				_processorCount = SystemInfo.processorCount;
				// Creation sets the thread count to the processor count, but at least 2, replacing
				// any value set earlier through maxPooledThreads.
				_maxPooledThreads = Mathf.Max (_processorCount, 2);
				threadPool = new CustomThreadPoolWorkers<Action> (_maxPooledThreads, RunAction);
			}
			threadPool.EnqueueTask (a);
		}

		public static void Dispose()
		{
			if (threadPool != null) {
				threadPool.Dispose ();
			}
			threadPool = null;
		}

		private static void RunAction(object a)
		{
			try {
				((Action)a) ();
			} catch {
				// do nothing
			}
		}

	}
}
