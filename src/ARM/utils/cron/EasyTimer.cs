using System;
using UnityEngine;

namespace ARM.utils.cron
{
	/// <summary>
	/// setTimeout driven by the frame loop: the timers live in an EasyTimerBehaviour on
	/// a GameObject made on first use, whose Update calls each one when Time.time reaches it. Ids
	/// start at 1, so an int field left at 0 names no timer; ClearInterval stops a timeout.
	/// </summary>
	public static class EasyTimer
	{
		private static int _lastId;
		private static EasyTimerBehaviour _runner;

		public static int SetTimeout(Action callback, int delayMilliseconds)
		{
			return SetTimeout(callback, delayMilliseconds, string.Empty);
		}

		/// <summary>
		/// name labels the timer in the error logged if its callback throws.
		/// </summary>
		public static int SetTimeout(Action callback, int delayMilliseconds, string name)
		{
			return getRunner().Add(++_lastId, callback, delayMilliseconds / 1000f, name);
		}

		public static void ClearInterval(int id)
		{
			if (_runner) {
				_runner.Remove(id);
			}
		}

		/// <summary>
		/// Made again when the scene was cleared, which also drops the old timers.
		/// </summary>
		private static EasyTimerBehaviour getRunner()
		{
			if (!_runner) {
				_runner = new GameObject("EasyTimer").AddComponent<EasyTimerBehaviour>();
			}
			return _runner;
		}
	}
}
