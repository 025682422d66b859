// Stand-in for the Unity engine (UnityEngine.GUI): immediate-mode controls. Nothing is drawn: each control is recorded
// as "Kind label @x,y,w,h" (see Host.Gui); a Button returns true in the frame after Host.Click(label), a RepeatButton
// while Host.Hold(label) is in force.
using System.Globalization;

namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text)
		{
			Record("Button", text, position);
			return Host.TakeClick(text);
		}

		public static bool RepeatButton(Rect position, string text)
		{
			Record("RepeatButton", text, position);
			return Host.IsHeld(text);
		}

		public static void Label(Rect position, string text)
		{
			Record("Label", text, position);
		}

		public static void Box(Rect position, string text)
		{
			Record("Box", text, position);
		}

		private static void Record(string kind, string text, Rect r)
		{
			Host.RecordGui(string.Format(CultureInfo.InvariantCulture, "{0} {1} @{2:0.##},{3:0.##},{4:0.##},{5:0.##}", kind, text, r.x, r.y, r.width, r.height));
		}
	}
}
