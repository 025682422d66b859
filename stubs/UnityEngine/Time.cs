// Stand-in for the Unity engine (UnityEngine.Time): frame time values, advanced by Host.Step.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch _clock = Stopwatch.StartNew();

		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)_clock.Elapsed.TotalSeconds; } }
	}
}
