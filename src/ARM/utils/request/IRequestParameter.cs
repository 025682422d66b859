namespace ARM.utils.request
{
	/// <summary>
	/// Marks the caller's own data attached to a request (ARMRequestVO.MetaData).
	/// </summary>
	public interface IRequestParameter
	{
	}
}
