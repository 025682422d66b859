namespace MagicTV.vo
{
	public class RevisionInfoPingResultVO
	{
		/// <summary>
		/// Content version on the server; it grows whenever the content changes.
		/// </summary>
		public int current;
	}
}
