namespace MagicTV.utils.chroma.vuforia
{
	/// <summary>
	/// Metadata keys under which the four floats of a bundle's chroma-key material are stored.
	/// </summary>
	public static class VuforiaChromaKeyConfig
	{
		public static string GetLabelFloat1()
		{
			return "VuforiaChromaKeyFloat1";
		}

		public static string GetLabelFloat2()
		{
			return "VuforiaChromaKeyFloat2";
		}

		public static string GetLabelFloat3()
		{
			return "VuforiaChromaKeyFloat3";
		}

		public static string GetLabelFloat4()
		{
			return "VuforiaChromaKeyFloat4";
		}
	}
}
