using System.Collections.Generic;
using UnityEngine;
using MagicTV.vo;

namespace MagicTV.utils
{
	/// <summary>
	/// Paths and metadata look-ups for bundles. Cached files live under the persistent data folder:
	/// bundles/[context/]bundleId/urlId_fileName; that relative path is what a URL's local_url holds.
	/// </summary>
	public static class BundleHelper
	{
		/// <summary>
		/// Metadata key whose value names the presentation type (the GetMelneRaName of a prefab),
		/// e.g. "MelneRaImagePresentation".
		/// </summary>
		public const string PRESENTATION_TYPE_KEY = "type";

		public const string BUNDLES_FOLDER = "bundles";

		public static string GetPersistentPath(string relativePath)
		{
			if(relativePath == null)
				return null;
			return Application.persistentDataPath + "/" + relativePath.TrimStart('/', '\\');
		}

		/// <summary>
		/// Absolute path of the folder that holds the cached files of a bundle.
		/// </summary>
		public static string GetBundleLocalPath(string context, string id)
		{
			return GetPersistentPath(getBundleFolder(context, id));
		}

		/// <summary>
		/// Relative path (to the persistent data folder) where the file of this URL is cached. The
		/// URL id is put before the file name so two files of one bundle never share a path.
		/// </summary>
		public static string GetFileDownloadPath(BundleVO bundle, UrlInfoVO urlInfo)
		{
			if(bundle == null || urlInfo == null)
				return null;
			string fileName = getFileNameFromUrl(urlInfo.url);
			if(!string.IsNullOrEmpty(urlInfo.id))
				fileName = urlInfo.id + "_" + fileName;
			return getBundleFolder(bundle.context, bundle.id) + "/" + fileName;
		}

		/// <summary>
		/// The URL a file is used from: the first one the server still lists (status other than -1).
		/// </summary>
		public static UrlInfoVO getSingleURLInfo(FileVO file)
		{
			if(file == null || file.urls == null)
				return null;
			foreach(UrlInfoVO url in file.urls)
			{
				if(url != null && url.status != -1)
					return url;
			}
			return null;
		}

		/// <summary>
		/// Value of the first entry with this key, or null when there is none.
		/// </summary>
		public static string GetMetadataSingleValueByKey(string key, MetadataVO[] metadata)
		{
			if(metadata == null)
				return null;
			foreach(MetadataVO meta in metadata)
			{
				if(meta != null && meta.key == key)
					return meta.value;
			}
			return null;
		}

		/// <summary>
		/// Values of every entry with this key, in order (empty when there is none).
		/// </summary>
		public static string[] GetMetadataValuesByKey(string key, MetadataVO[] metadata)
		{
			if(metadata == null)
				return null;
			List<string> values = new List<string>();
			foreach(MetadataVO meta in metadata)
			{
				if(meta != null && meta.key == key)
					values.Add(meta.value);
			}
			return values.ToArray();
		}

		/// <summary>
		/// Name of the presentation prefab that plays the bundle, read from its "type" metadata.
		/// </summary>
		public static string GetPrefabNameByBundle(BundleVO bundle)
		{
			if(bundle == null)
				return null;
			return GetMetadataSingleValueByKey(PRESENTATION_TYPE_KEY, bundle.metadata);
		}

		private static string getBundleFolder(string context, string id)
		{
			if(string.IsNullOrEmpty(context))
				return BUNDLES_FOLDER + "/" + id;
			return BUNDLES_FOLDER + "/" + context + "/" + id;
		}

		private static string getFileNameFromUrl(string url)
		{
			if(string.IsNullOrEmpty(url))
				return "file";
			int end = url.IndexOfAny(new char[]{ '?', '#' });
			if(end >= 0)
				url = url.Substring(0, end);
			string name = url.Substring(url.LastIndexOf('/') + 1);
			return name == string.Empty ? "file" : name;
		}
	}
}
