using System;
using System.Collections.Generic;
using UnityEngine;

namespace ARM.utils.cron
{
	/// <summary>
	/// The frame-loop side of EasyTimer: keeps the pending timers and calls the ones that are due.
	/// </summary>
	public class EasyTimerBehaviour : MonoBehaviour
	{
		private class Timer
		{
			public int id;
			public Action callback;
			public float due;
			public string name;
		}

		private List<Timer> _timers = new List<Timer>();

		public int Add(int id, Action callback, float seconds, string name)
		{
			Timer timer = new Timer();
			timer.id = id;
			timer.callback = callback;
			timer.due = Time.time + seconds;
			timer.name = name;
			_timers.Add(timer);
			return id;
		}

		public void Remove(int id)
		{
			_timers.RemoveAll(t => t.id == id);
		}

		void Update()
		{
			float now = Time.time;
			foreach (Timer timer in _timers.ToArray()) {
				// A callback run earlier in this frame may have cleared it.
				if (!_timers.Contains(timer) || now < timer.due) continue;
				_timers.Remove(timer);
				try {
					timer.callback();
				} catch (Exception e) {
					Debug.LogError("EasyTimer " + timer.name + " #" + timer.id + ": " + e);
				}
			}
		}
	}
}
