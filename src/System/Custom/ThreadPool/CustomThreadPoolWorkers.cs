using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Custom.ThreadPool
{
	/// <summary>
	/// Worker threads that take queued tasks in order, each handing its task to the runner. Exceptions
	/// are the runner's to catch: one escaping it ends the process.
	/// </summary>
	public class CustomThreadPoolWorkers<T>
	{
		private readonly Action<T> _runner;
		private readonly Queue<T> _tasks = new Queue<T> ();
		private readonly List<Thread> _threads = new List<Thread> ();
		private int _threadCount;
		private bool _disposed;

		public CustomThreadPoolWorkers (int threads, Action<T> runner)
		{
			_runner = runner;
			SetThreadPool (threads);
		}

		public void EnqueueTask (T task)
		{
			lock (_tasks) {
				_tasks.Enqueue (task);
				Monitor.Pulse (_tasks);
			}
		}

		/// <summary>
		/// New workers start at once; surplus ones leave when they are next free.
		/// </summary>
		public void SetThreadPool (int threads)
		{
			lock (_tasks) {
				_threadCount = threads;
				while (_threads.Count < _threadCount) {
					var thread = new Thread (Work);
					thread.IsBackground = true;
					thread.Name = "CustomThreadPool worker";
					_threads.Add (thread);
					thread.Start ();
				}
				Monitor.PulseAll (_tasks);
			}
		}

		/// <summary>
		/// Drops the tasks not started yet and waits for the running ones to finish, so no task runs
		/// after this returns (unless called from a task).
		/// </summary>
		public void Dispose ()
		{
			Thread[] threads;
			lock (_tasks) {
				_disposed = true;
				_tasks.Clear ();
				threads = _threads.ToArray ();
				Monitor.PulseAll (_tasks);
			}
			for (int i = 0; i < threads.Length; i++) {
				if (threads [i] != Thread.CurrentThread) {
					threads [i].Join ();
				}
			}
		}

		private void Work ()
		{
			while (true) {
				T task;
				lock (_tasks) {
					while (_tasks.Count == 0 && !_disposed && _threads.Count <= _threadCount) {
						Monitor.Wait (_tasks);
					}
					if (_disposed || _threads.Count > _threadCount) {
						_threads.Remove (Thread.CurrentThread);
						return;
					}
					task = _tasks.Dequeue ();
				}
				_runner (task);
			}
		}
	}
}
