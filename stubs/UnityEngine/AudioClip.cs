// Stand-in for the Unity engine (UnityEngine.AudioClip): a sound's name and length; no samples are kept.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Length in seconds.</summary>
		public float length { get; private set; }

		internal AudioClip(string clipName, float seconds)
		{
			name = clipName;
			length = seconds;
		}
	}
}
