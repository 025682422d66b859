// Stand-in for the Unity engine (UnityEngine.Input): touches, mouse, scroll wheel, accelerometer, compass and gyroscope.
// The example and the tests set the values (Input.touches, Input.mousePosition, Input.acceleration, Input.compass,
// Input.gyro) or press buttons through Host.MouseDown/MouseUp and scroll through Host.Scroll.
using System;

namespace UnityEngine
{
	public static class Input
	{
		private static Touch[] _touches = new Touch[0];

		// Frame numbers (Time.frameCount) in which each mouse button reads as going down / up, and from/to which it is held.
		internal static readonly int[] downFrame = new int[3];
		internal static readonly int[] upFrame = new int[3];
		internal static readonly int[] heldFrom = new int[3];
		internal static readonly int[] heldUntil = new int[3];

		public static Touch[] touches
		{
			get { return _touches; }
			set { _touches = value ?? new Touch[0]; }
		}

		public static int touchCount { get { return _touches.Length; } }

		public static Touch GetTouch(int index) { return _touches[index]; }

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static Compass compass { get; set; }
		public static Gyroscope gyro { get; set; }

		public static bool GetMouseButtonDown(int button) { return downFrame[button] == Time.frameCount; }
		public static bool GetMouseButtonUp(int button) { return upFrame[button] == Time.frameCount; }

		public static bool GetMouseButton(int button)
		{
			return heldFrom[button] <= Time.frameCount && Time.frameCount <= heldUntil[button];
		}

		/// <summary>Only the scroll wheel axis exists here: "Mouse ScrollWheel" gives Host.Scroll in the frame after it was set.</summary>
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse ScrollWheel") return Host.ScrollThisFrame();
			throw new ArgumentException("Input Axis " + axisName + " is not setup.");
		}

		internal static void Reset()
		{
			_touches = new Touch[0];
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
			compass = new Compass();
			gyro = new Gyroscope();
			for (int i = 0; i < 3; i++) {
				downFrame[i] = -1;
				upFrame[i] = -1;
				heldFrom[i] = int.MaxValue;
				heldUntil[i] = -1;
			}
		}

		static Input()
		{
			Reset();
		}
	}
}
