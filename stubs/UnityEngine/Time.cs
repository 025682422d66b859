// Stand-in for the Unity engine (UnityEngine.Time): frame time values, advanced by Host.Step.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}
}
