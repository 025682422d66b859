namespace MagicTV.vo
{
	/// <summary>
	/// Reply to the info request: the revision, or a null result when the device already has it.
	/// </summary>
	public class RevisionInfoVO
	{
		public ResultRevisionVO result;
	}
}
