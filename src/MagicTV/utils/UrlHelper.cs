namespace MagicTV.utils
{
	/// <summary>
	/// Where the unpacked tracking datasets live: one child folder per dataset under
	/// [persistent data]/tracks/.
	/// </summary>
	public static class UrlHelper
	{
		public const string TRACKS_FOLDER = "tracks";

		/// <summary>
		/// Absolute path of the track folder, ending with a separator.
		/// </summary>
		public static string GetFolderToTrack()
		{
			return BundleHelper.GetPersistentPath(TRACKS_FOLDER) + "/";
		}
	}
}
