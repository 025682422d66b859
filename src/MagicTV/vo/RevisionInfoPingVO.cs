namespace MagicTV.vo
{
	/// <summary>
	/// Reply to the ping request: {"result":{"current":N}}, or an error.
	/// </summary>
	public class RevisionInfoPingVO
	{
		public object error;
		public RevisionInfoPingResultVO result;
	}
}
