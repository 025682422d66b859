/*
 * Plain data for one download: URL, optional POST form and metadata, cache settings, retry
 * counters, progress weight and the live WWW once started.
 */
using UnityEngine;

namespace ARM.utils.request
{
	public class ARMRequestVO
	{
		public bool UseUnityCache;
		public int UnityCacheVersion;
		
		public string Url;
		public WWWForm PostData;
		public IRequestParameter MetaData;
		
		public int TotalAttempts = 1;
		public int CurrentAttempt;

		public float Weight = 1;


		public WWW Request;

		public ARMRequestVO(string url, IRequestParameter metaData)
		{
			Url = url;
			MetaData = metaData;
		}

		public ARMRequestVO(string url)
		{
			Url = url;
		}
		
	}
}
