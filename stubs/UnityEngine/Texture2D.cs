// Stand-in for the Unity engine (UnityEngine.Texture2D): a 2D texture's size and format (WWW.LoadImageIntoTexture sets the size).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}
	}
}
