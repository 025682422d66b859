// Stand-in for the Unity engine (UnityEngine.TextureFormat): the texture pixel format the app names.
namespace UnityEngine
{
	public enum TextureFormat
	{
		DXT1 = 10
	}
}
