namespace MagicTV.globals
{
	/// <summary>
	/// How a load screen presents a download.
	/// </summary>
	public enum Perspective
	{
		UNSPECIFIC,
		PROGRESS_WITH_CANCEL,
		ASK_TO_DOWNLOAD
	}
}
