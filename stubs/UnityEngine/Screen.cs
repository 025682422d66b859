// Stand-in for the Unity engine (UnityEngine.Screen): the screen size in pixels and its density; settable by the example and the tests.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 160f;

		internal static void Reset()
		{
			width = 1280;
			height = 720;
			dpi = 160f;
		}
	}
}
