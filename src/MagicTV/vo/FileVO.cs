namespace MagicTV.vo
{
	/// <summary>
	/// One file of a bundle. type says what it is ("tracking.zip", "image", "audio.wav",
	/// "assetbundle.unity3d"); urls are the places it can be fetched from, with their cache state.
	/// </summary>
	public class FileVO
	{
		public string id;
		public string bundle_id;
		public string type;
		public UrlInfoVO[] urls;
	}
}
