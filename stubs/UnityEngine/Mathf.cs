// Stand-in for the Unity engine (UnityEngine.Mathf): float maths helpers with Unity's rules.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }

		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		/// <summary>Loops t so that it is never larger than length and never smaller than 0.</summary>
		public static float Repeat(float t, float length) { return Clamp(t - Floor(t / length) * length, 0f, length); }

		/// <summary>Shortest difference between two angles in degrees (-180..180).</summary>
		public static float DeltaAngle(float current, float target)
		{
			float d = Repeat(target - current, 360f);
			if (d > 180f) d -= 360f;
			return d;
		}
	}
}
