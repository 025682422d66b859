// Stand-in for the Unity engine (UnityEngine.Renderer, MeshRenderer, Material, Cloth, RenderSettings): the flags
// and values scripts set; the Host loop sends OnBecameVisible/OnBecameInvisible from a renderer's visibility.
namespace UnityEngine
{
	public class Material : Object
	{
		public Material() { name = "Material"; }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}

		public Color color { get; set; } = new Color(1, 1, 1, 1);
		public Texture mainTexture { get; set; }
	}

	public class Renderer : Component
	{
		Material _material;
		/// <summary>Whether Camera.main saw it in the last frame (see Host.Step).</summary>
		internal bool _visible;

		public bool enabled { get; set; } = true;

		/// <summary>This renderer's own material (made on first use).</summary>
		public Material material { get { return _material ?? (_material = new Material()); } }
	}

	public class MeshRenderer : Renderer { }

	public class Cloth : Component
	{
		public bool enabled { get; set; } = true;
	}

	public static class RenderSettings
	{
		public static float ambientIntensity { get; set; }
		public static Color ambientSkyColor { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		/// <summary>Same value as ambientSkyColor, as in Unity.</summary>
		public static Color ambientLight { get { return ambientSkyColor; } set { ambientSkyColor = value; } }
		public static float reflectionIntensity { get; set; }
		public static int reflectionBounces { get; set; }
		public static float haloStrength { get; set; }

		static RenderSettings() { Reset(); }

		/// <summary>Unity's defaults for a new scene.</summary>
		internal static void Reset()
		{
			ambientIntensity = 1f;
			ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
			ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f, 1f);
			ambientGroundColor = new Color(0.047f, 0.043f, 0.035f, 1f);
			reflectionIntensity = 1f;
			reflectionBounces = 1;
			haloStrength = 0.5f;
		}
	}
}
