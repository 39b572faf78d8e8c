// Stand-in for the publisher SDK's parental lock screen (a task only a grown-up can solve). No
// one solves it here: it answers "not unlocked", unless a test has called SolveNext, which lets
// the next lock screen (that one only) answer "unlocked".
using System;

namespace MelreDor
{
	public static class ParentalLock
	{
		static bool s_SolveNext;

		/// <summary>
		/// For tests only: the next Show is answered as solved.
		/// </summary>
		public static void SolveNext() {
			s_SolveNext = true;
		}

		public static void Show(Action<bool> onResult) {
			bool unlocked = s_SolveNext;
			s_SolveNext = false;
			Console.WriteLine("[ParentalLock] Show: " + (unlocked ? "unlocked" : "not unlocked"));
			onResult(unlocked);
		}
	}
}
