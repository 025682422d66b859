// Stand-in for the Unity engine: the host's input and GUI part (UnityEngine.Host, the side of the device and the user,
// played by the example and the tests). Mouse buttons, the scroll wheel and GUI clicks given between two frames are seen
// in the next Host.Step; the GUI drawn in a frame is readable as Host.Gui once the frame is over.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Host
	{
		private static float _scroll;
		private static int _scrollFrame = -1;
		private static List<string> _guiFrame = new List<string>();
		private static readonly List<KeyValuePair<string, int>> _clicks = new List<KeyValuePair<string, int>>();
		private static readonly HashSet<string> _held = new HashSet<string>();

		/// <summary>Controls drawn by OnGUI in the last finished frame: "Kind label @x,y,w,h" (GUILayout ones without the rect).</summary>
		public static List<string> Gui { get; private set; } = new List<string>();

		/// <summary>Scroll wheel movement, read by Input.GetAxis("Mouse ScrollWheel") during the next frame only.</summary>
		public static float Scroll
		{
			get { return _scroll; }
			set
			{
				_scroll = value;
				_scrollFrame = Time.frameCount + 1;
			}
		}

		internal static float ScrollThisFrame()
		{
			return _scrollFrame == Time.frameCount ? _scroll : 0f;
		}

		/// <summary>Presses a mouse button at pos: GetMouseButtonDown is true in the next frame, GetMouseButton from then until MouseUp.</summary>
		public static void MouseDown(int button, Vector3 pos)
		{
			Input.mousePosition = pos;
			int next = Time.frameCount + 1;
			Input.downFrame[button] = next;
			Input.heldFrom[button] = next;
			Input.heldUntil[button] = int.MaxValue;
		}

		/// <summary>Releases a mouse button at pos: GetMouseButtonUp is true in the next frame, GetMouseButton false from then on.</summary>
		public static void MouseUp(int button, Vector3 pos)
		{
			Input.mousePosition = pos;
			int next = Time.frameCount + 1;
			Input.upFrame[button] = next;
			if (Input.heldUntil[button] >= next) Input.heldUntil[button] = next - 1;
		}

		/// <summary>In the next frame the first GUI/GUILayout Button (or SelectionGrid entry) with this label is clicked.</summary>
		public static void Click(string label)
		{
			_clicks.Add(new KeyValuePair<string, int>(label, Time.frameCount + 1));
		}

		/// <summary>RepeatButtons with this label return true from now until Release(label).</summary>
		public static void Hold(string label)
		{
			_held.Add(label);
		}

		public static void Release(string label)
		{
			_held.Remove(label);
		}

		internal static void RecordGui(string entry)
		{
			_guiFrame.Add(entry);
		}

		internal static bool TakeClick(string label)
		{
			for (int i = 0; i < _clicks.Count; i++) {
				if (_clicks[i].Key == label && _clicks[i].Value == Time.frameCount) {
					_clicks.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		internal static bool IsHeld(string label)
		{
			return _held.Contains(label);
		}

		static partial void ResetInput()
		{
			Input.Reset();
			Screen.Reset();
			_scroll = 0f;
			_scrollFrame = -1;
			_guiFrame = new List<string>();
			Gui = new List<string>();
			_clicks.Clear();
			_held.Clear();
			MobileNativeDialog.Open.Clear();
			PlayMakerFSM.SentEvents.Clear();
			DetectTouchMovement.Reset();
			Vuforia.TrackerManager.Reset();
		}

		static partial void BeforeGui()
		{
			// Controls drawn outside OnGUI do not count.
			_guiFrame.Clear();
		}

		static partial void AfterFrame()
		{
			Gui = _guiFrame;
			_guiFrame = new List<string>();
			// Clicks not taken in their frame are dropped.
			_clicks.RemoveAll(c => c.Value <= Time.frameCount);
		}
	}
}
