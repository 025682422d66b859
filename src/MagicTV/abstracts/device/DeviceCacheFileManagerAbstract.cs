using ARM.abstracts;
using MagicTV.vo;

namespace MagicTV.abstracts.device
{
	/// <summary>
	/// Downloads the files of a revision into the device cache, reporting progress and completion,
	/// and deletes cached files.
	/// </summary>
	public abstract class DeviceCacheFileManagerAbstract : ProgressEventsAbstract
	{
		public abstract void SetFileList(ResultRevisionVO revision);

		public abstract void StartCache();

		public abstract ReturnDataVO Delete(UrlInfoVO urlInfo);
	}
}
