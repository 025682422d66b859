// Stand-in for the Unity engine (UnityEngine.Texture2D): a 2D texture's size (WWW.LoadImageIntoTexture sets it).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}
	}
}
