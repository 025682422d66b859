// Stand-in for the Unity engine (UnityEngine.GUILayout): automatically laid out controls. Nothing is drawn: each control
// is recorded as "Kind label" (see Host.Gui); a Button returns true in the frame after Host.Click(label), a SelectionGrid
// returns the index of the clicked text.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void Label(string text)
		{
			Host.RecordGui("Label " + text);
		}

		public static bool Button(string text)
		{
			Host.RecordGui("Button " + text);
			return Host.TakeClick(text);
		}

		/// <summary>Recorded as "SelectionGrid text0|text1|..."; gives the index of the text clicked this frame, else selected.</summary>
		public static int SelectionGrid(int selected, string[] texts, int xCount)
		{
			Host.RecordGui("SelectionGrid " + string.Join("|", texts));
			for (int i = 0; i < texts.Length; i++) {
				if (Host.TakeClick(texts[i])) return i;
			}
			return selected;
		}
	}
}
