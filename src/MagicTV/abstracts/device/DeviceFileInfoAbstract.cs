using System.Collections.Generic;
using ARM.abstracts.components;
using MagicTV.vo;

namespace MagicTV.abstracts.device
{
	/// <summary>
	/// The device's record of the content revision and of which of its files are cached.
	/// instance is the last one created; tracks lists the tracking names the revision serves.
	/// </summary>
	public abstract class DeviceFileInfoAbstract : GeneralComponentsAbstract
	{
		public static DeviceFileInfoAbstract instance;

		public List<string> tracks = new List<string>();

		public abstract void populateIndexedBundles();

		public abstract UrlInfoVO[] getAllUrlInfoVO();

		public abstract UrlInfoVO[] getCachedUrlInfoVO();

		public abstract ResultRevisionVO getRevisionByRevisionId(string revision_id);

		public abstract UrlInfoVO[] getUrlInfoVOToDelete();

		public abstract ReturnDataVO delete(UrlInfoVO obj);

		public abstract ReturnDataVO delete(UrlInfoVO[] objs);

		public abstract ResultRevisionVO getCurrentRevision();

		public abstract ReturnDataVO commit(ResultRevisionVO revisionResult);

		public abstract ReturnDataVO commit(UrlInfoVO urlInfo);

		public abstract BundleVO[] getBundles(string appContext);

		public abstract ResultRevisionVO getUncachedRevision();

		public abstract void Save();
	}
}
