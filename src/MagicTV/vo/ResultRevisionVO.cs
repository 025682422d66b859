namespace MagicTV.vo
{
	/// <summary>
	/// A content revision as the server sends it and as the device keeps it in revision.json.
	/// </summary>
	public class ResultRevisionVO
	{
		public string revision;
		public string name;
		public string short_description;
		public string long_description;
		public BundleVO[] bundles;
		public MetadataVO[] metadata;
	}
}
