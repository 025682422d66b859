// Stand-in for the Unity engine (UnityEngine.Texture): a texture's size in pixels; no pixels are kept.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}
}
