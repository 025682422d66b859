// Stand-in for the Unity engine (UnityEngine.Touch): one finger on the screen; the example and the tests fill it in.
namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; set; }
		/// <summary>Movement since the previous frame (previous position = position - deltaPosition).</summary>
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}
}
