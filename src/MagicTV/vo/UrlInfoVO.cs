namespace MagicTV.vo
{
	/// <summary>
	/// One URL of a file. local_url is the path, relative to the persistent data folder, where the
	/// file is cached (empty while it is not); status is positive once cached, 0 before and -1 when
	/// the server no longer lists it.
	/// </summary>
	public class UrlInfoVO
	{
		public string id;
		public string bundle_file_id;
		public string type;
		public string md5;
		public string url;
		public int size;
		public string local_url;
		public int status;

		public UrlInfoVO Clone()
		{
			return (UrlInfoVO)this.MemberwiseClone();
		}
	}
}
