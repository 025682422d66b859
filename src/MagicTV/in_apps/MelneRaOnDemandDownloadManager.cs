using UnityEngine;
using MagicTV.abstracts.device;
using MagicTV.abstracts.screens;
using MagicTV.globals;
using MagicTV.utils;
using MagicTV.vo;

namespace MagicTV.in_apps
{
	/// <summary>
	/// Fetches the files of a target's bundles that are not cached yet, with a DeviceCacheFileManager
	/// on a GameObject of its own, showing progress on the circle load screen, whose cancel button
	/// stops it. Only one runs at a time: a new download cancels the running one; tracking the target
	/// again then plays it from the cache.
	/// </summary>
	public class MelneRaOnDemandDownloadManager
	{
		private static MelneRaOnDemandDownloadManager _running;

		private BundleVO[] _bundles;
		private DeviceCacheFileManager _cacheManager;
		private LoadScreenAbstract _loadScreen;

		public MelneRaOnDemandDownloadManager(BundleVO[] bundles)
		{
			_bundles = bundles != null ? bundles : new BundleVO[0];
		}

		public bool HasFileToDownload()
		{
			return DeviceCacheFileManager.FilesToDownload(_bundles).GetEnumerator().MoveNext();
		}

		public void Download()
		{
			if(_running != null)
				_running.Cancel();
			_running = this;

			_loadScreen = LoadScreenCircle.Instance;
			if(_loadScreen != null){
				_loadScreen.onLoadCanceled += Cancel;
				_loadScreen.setPercentLoaded(0f);
				_loadScreen.show();
			}

			GameObject go = new GameObject("MelneRaOnDemandDownload");
			_cacheManager = go.AddComponent<DeviceCacheFileManager>();
			_cacheManager.AddProgressEventhandler(showProgress);
			_cacheManager.AddCompleteEventhandler(downloadComplete);
			_cacheManager.SetFileList(new ResultRevisionVO(){ bundles = _bundles });
			_cacheManager.StartCache();
		}

		private void showProgress(float progress)
		{
			if(_loadScreen != null)
				_loadScreen.setPercentLoaded(progress);
		}

		private void downloadComplete()
		{
			if(_running != this)
				return;
			finish();
		}

		/// <summary>
		/// Stops the download; the files already saved stay cached.
		/// </summary>
		private void Cancel()
		{
			if(_running != this)
				return;
			Debug.Log("MelneRaOnDemandDownloadManager . download cancelado");
			_cacheManager.Stop();
			finish();
		}

		private void finish()
		{
			_running = null;
			if(_loadScreen != null){
				_loadScreen.onLoadCanceled -= Cancel;
				_loadScreen.hide();
			}
			if(_cacheManager != null)
				UnityEngine.Object.Destroy(_cacheManager.gameObject);

			DeviceFileInfoAbstract fileInfo = AppRoot.deviceFileInfo != null ? AppRoot.deviceFileInfo : DeviceFileInfoAbstract.instance;
			if(fileInfo != null)
				fileInfo.Save();
		}
	}
}
