using System;
using System.IO;
using System.IO.Compression;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MagicTV.abstracts.device;
using MagicTV.utils;
using MagicTV.vo;

namespace MagicTV.globals {
	/// <summary>
	/// Downloads the files of a revision that are not cached yet, one after the other, into
	/// BundleHelper.GetPersistentPath(BundleHelper.GetFileDownloadPath(bundle, url)). A tracking.zip
	/// is also unpacked into a child folder of the track folder, "track_" and the url id. Each saved
	/// file gets local_url (the relative path) and status 1 and is committed to the device file
	/// info. Progress is weighted by the file sizes. A file that fails stays uncached and the next
	/// one goes on.
	/// </summary>
	public class DeviceCacheFileManager : DeviceCacheFileManagerAbstract {

		public const string TRACKING_TYPE = "tracking.zip";
		public const int STATUS_CACHED = 1;

		private List<BundleVO> _bundles = new List<BundleVO>();
		private List<string> _types = new List<string>();
		private List<UrlInfoVO> _urls = new List<UrlInfoVO>();

		private IEnumerator _routine;
		private WWW _www;

		public override void prepare(){
			RaiseComponentIsReady();
		}

		/// <summary>
		/// A url must be fetched unless it is marked for deletion (-1) or has a positive status and
		/// a local file that exists.
		/// </summary>
		public static bool NeedsDownload(UrlInfoVO url){
			if(url == null || url.status == -1)
				return false;
			if(url.status <= 0 || string.IsNullOrEmpty(url.local_url))
				return true;
			return !File.Exists(BundleHelper.GetPersistentPath(url.local_url));
		}

		public static string GetTrackFolder(UrlInfoVO url){
			return UrlHelper.GetFolderToTrack() + "track_" + url.id;
		}

		/// <summary>
		/// The urls of these bundles' files that must be fetched, with their bundle and file.
		/// </summary>
		public static IEnumerable<(BundleVO bundle, FileVO file, UrlInfoVO url)> FilesToDownload(BundleVO[] bundles){
			if(bundles == null)
				yield break;
			foreach(BundleVO bundle in bundles){
				if(bundle.files == null)
					continue;
				foreach(FileVO file in bundle.files){
					if(file.urls == null)
						continue;
					foreach(UrlInfoVO url in file.urls){
						if(NeedsDownload(url))
							yield return (bundle, file, url);
					}
				}
			}
		}

		public override void SetFileList(ResultRevisionVO revision){
			_bundles.Clear();
			_types.Clear();
			_urls.Clear();
			if(revision == null)
				return;
			foreach(var item in FilesToDownload(revision.bundles)){
				_bundles.Add(item.bundle);
				_types.Add(item.file.type);
				_urls.Add(item.url);
			}
		}

		public override void StartCache(){
			Stop();
			base.Play();
			_routine = doCache();
			StartCoroutine(_routine);
		}

		public override void Stop(){
			base.Stop();
			if(_routine != null){
				StopCoroutine(_routine);
				_routine = null;
			}
			if(_www != null){
				_www.Dispose();
				_www = null;
			}
		}

		private IEnumerator doCache(){
			_isComplete = false;
			_currentProgress = 0f;
			float totalSize = 0f;
			foreach(UrlInfoVO url in _urls){
				totalSize += Math.Max(url.size, 0);
			}

			float done = 0f;
			for(int i = 0; i < _urls.Count; i++){
				float part = totalSize > 0 ? Math.Max(_urls[i].size, 0) / totalSize : 1f / _urls.Count;
				if(string.IsNullOrEmpty(_urls[i].url)){
					Debug.LogError("DeviceCacheFileManager . url vazia para o arquivo " + _urls[i].id);
				}else{
					_www = new WWW(_urls[i].url);
					while(!_www.isDone){
						RaiseProgress(done + part * _www.progress);
						yield return null;
					}
					saveFile(_bundles[i], _types[i], _urls[i], _www);
					_www.Dispose();
					_www = null;
				}
				done += part;
				RaiseProgress(Math.Min(done, 1f));
			}

			_routine = null;
			_isPlaying = false;
			RaiseProgress(1f);
			RaiseComplete();
		}

		private void saveFile(BundleVO bundle, string type, UrlInfoVO url, WWW www){
			if(www.error != null){
				Debug.LogError("DeviceCacheFileManager . erro ao baixar " + url.url + " : " + www.error);
				return;
			}
			try{
				string relativePath = BundleHelper.GetFileDownloadPath(bundle, url);
				string path = BundleHelper.GetPersistentPath(relativePath);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, www.bytes);
				if(type == TRACKING_TYPE){
					unpack(path, GetTrackFolder(url));
				}
				url.local_url = relativePath;
				url.status = STATUS_CACHED;
			}catch(Exception e){
				Debug.LogError("DeviceCacheFileManager . erro ao salvar " + url.url + " : " + e.Message);
				return;
			}
			DeviceFileInfoAbstract fileInfo = AppRoot.deviceFileInfo != null ? AppRoot.deviceFileInfo : DeviceFileInfoAbstract.instance;
			if(fileInfo != null){
				fileInfo.commit(url);
			}
		}

		private void unpack(string zipPath, string folder){
			if(Directory.Exists(folder)){
				Directory.Delete(folder, true);
			}
			ZipFile.ExtractToDirectory(zipPath, folder);
		}

		/// <summary>
		/// Removes the cached file and, for a tracking.zip, its unpacked folder; success means
		/// neither is left. The url then has no local_url and, if it was cached, status 0.
		/// </summary>
		public override ReturnDataVO Delete(UrlInfoVO urlInfo){
			ReturnDataVO result = new ReturnDataVO();
			if(urlInfo == null){
				result.message = "urlInfo null";
				return result;
			}
			try{
				if(!string.IsNullOrEmpty(urlInfo.local_url)){
					string path = BundleHelper.GetPersistentPath(urlInfo.local_url);
					if(File.Exists(path)){
						File.Delete(path);
					}
				}
				string folder = GetTrackFolder(urlInfo);
				if(Directory.Exists(folder)){
					Directory.Delete(folder, true);
				}
				urlInfo.local_url = null;
				if(urlInfo.status > 0){
					urlInfo.status = 0;
				}
				result.success = true;
			}catch(Exception e){
				result.message = e.Message;
			}
			return result;
		}
	}
}
