// Stand-in for the Unity engine (UnityEngine.Debug): log lines go to Host.Logs ("LOG ", "WARNING ", "ERROR ")
// and to the console; DrawLine draws nothing.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Host.Log("LOG", message); }
		public static void LogWarning(object message) { Host.Log("WARNING", message); }
		public static void LogError(object message) { Host.Log("ERROR", message); }

		public static void DrawLine(Vector3 start, Vector3 end) { }
	}
}
