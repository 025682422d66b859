namespace MagicTV.vo
{
	/// <summary>
	/// One bundle of a revision: the files of one presentation and the metadata that configures it
	/// ("type" names the presentation, "TrackingID" the image target that plays it).
	/// </summary>
	public class BundleVO
	{
		public string id;
		public string name;
		public string revision_id;
		public string context;
		public FileVO[] files;
		public MetadataVO[] metadata;
		public string published_at;
		public string expired_at;
	}
}
