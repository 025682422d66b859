using System;
using System.IO;
using UnityEngine;
using ARM.animation;
using ARM.abstracts.internet;
using MagicTV.abstracts.device;
using MagicTV.globals.events;
using MagicTV.processes;
using MagicTV.utils;
using MagicTV.vo;

namespace MagicTV.globals
{
	/// <summary>
	/// Root of the scene. Its static values describe the device and the content for the other
	/// components. On Start it sets the device values, prepares the processes and plays them in order: the update,
	/// then the presentation; tracking is allowed (canTrack) once the start-up update has finished.
	/// It answers the requests nothing else answers: AR on/off, clear cache and reset.
	/// </summary>
	public class AppRoot : GenericStartableComponentControllAbstract
	{
		public const string DEVICE_ID_KEY = "device_id";
		/// <summary>
		/// PlayerPrefs key under which DeviceInfo keeps the content version of the cache.
		/// </summary>
		public const string CONTENT_VERSION_KEY = "current_request_version";
		public const string DEFAULT_USER_AGENT = "MagicTV/Android";
		public const string NO_REVISION = "NOREV";

		public static bool canTrack;
		public static string revision;
		public static string user_agent;
		public static string device_id;
		public static string connection;
		public static DeviceFileInfoAbstract deviceFileInfo;
		public static DeviceInfoAbstract deviceInfo;

		public UpdateProcessComponent updateProcess;
		public PresentationController presentationProcess;
		public InternetInfoAbstract internetInfo;

		private bool _preparing;
		private bool _listening;
		private bool _updateDone;

		void Start()
		{
			Play();
		}

		void OnDestroy()
		{
			canTrack = false;
			deviceFileInfo = null;
			deviceInfo = null;
			// The hubs outlive the scene: their listeners belong to objects that are gone now.
			AppRootEvents.ClearInstances();
		}

		public override void prepare()
		{
			if(_preparing)
				return;
			_preparing = true;

			canTrack = false;
			device_id = getDeviceId();
			user_agent = deviceInfo != null ? deviceInfo.GetUserAgent() : DEFAULT_USER_AGENT;
			if(revision == null)
				revision = NO_REVISION;

			if(internetInfo != null && !internetInfo.isComponentIsReady())
			{
				internetInfo.AddCompoentIsReadyEventHandler(prepareDone);
				internetInfo.prepare();
				return;
			}
			prepareDone();
		}

		private void prepareDone()
		{
			if(internetInfo != null)
				internetInfo.RemoveCompoentIsReadyEventHandler(prepareDone);

			bool wifi = internetInfo != null ? internetInfo.hasWifi() : InternetInfoAbstract.isWifi;
			connection = wifi ? "wifi" : "mobile";

			if(!_listening)
			{
				_listening = true;
				AREvents.GetInstance().onWantToTurnOn += turnAROn;
				AREvents.GetInstance().onWantToTurnOff += turnAROff;
				DeviceEvents.GetInstance().onWantToClearCache += clearCache;
				DeviceEvents.GetInstance().onResetClicked += resetApp;
				ContentEvents.GetInstance().onUpdateComplete += refreshRevision;
			}
			RaiseComponentIsReady();
		}

		/// <summary>
		/// The device id is made once and kept in PlayerPrefs across runs.
		/// </summary>
		private string getDeviceId()
		{
			string id = PlayerPrefs.GetString(DEVICE_ID_KEY);
			if(string.IsNullOrEmpty(id))
			{
				id = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(DEVICE_ID_KEY, id);
				PlayerPrefs.Save();
			}
			return id;
		}

		public override void Play()
		{
			if(!isComponentIsReady())
			{
				AddCompoentIsReadyEventHandler(Play);
				prepare();
				return;
			}
			RemoveCompoentIsReadyEventHandler(Play);
			if(isPlaying())
				return;
			base.Play();

			if(updateProcess == null)
			{
				updateFinished();
				return;
			}
			addProcessInitStep(updateProcess, updatePrepared);
		}

		/// <summary>
		/// The presentation is prepared too before the update plays, so its screens already listen
		/// to what the update raises (the PIN for the About window).
		/// </summary>
		private void updatePrepared()
		{
			updateProcess.RemoveCompoentIsReadyEventHandler(updatePrepared);
			if(presentationProcess == null || presentationProcess.isComponentIsReady())
			{
				playUpdate();
				return;
			}
			presentationProcess.AddCompoentIsReadyEventHandler(playUpdate);
			presentationProcess.prepare();
		}

		private void playUpdate()
		{
			if(presentationProcess != null)
				presentationProcess.RemoveCompoentIsReadyEventHandler(playUpdate);
			addProcessStartStep(updateProcess, updateFinished);
		}

		/// <summary>
		/// Runs once, after the start-up update; later updates (menu, clear cache) finish without
		/// coming here.
		/// </summary>
		private void updateFinished()
		{
			if(updateProcess != null)
				updateProcess.RemoveOnFinishedEventHandler(updateFinished);
			if(_updateDone)
				return;
			_updateDone = true;
			refreshRevision();
			canTrack = true;

			if(presentationProcess == null)
			{
				RaiseOnFinishedEventHandler();
				return;
			}
			addProcessInitStep(presentationProcess, playPresentation);
		}

		private void playPresentation()
		{
			presentationProcess.RemoveCompoentIsReadyEventHandler(playPresentation);
			addProcessStartStep(presentationProcess, presentationFinished);
		}

		private void presentationFinished()
		{
			presentationProcess.RemoveOnFinishedEventHandler(presentationFinished);
			RaiseOnFinishedEventHandler();
		}

		/// <summary>
		/// After an update the device holds the revision it saved.
		/// </summary>
		private void refreshRevision()
		{
			if(deviceFileInfo == null)
				return;
			ResultRevisionVO current = deviceFileInfo.getCurrentRevision();
			if(current != null && current.revision != null)
				revision = current.revision;
		}

		private void turnAROn()
		{
			Vuforia.ObjectTracker tracker = Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>();
			if(tracker != null)
				tracker.Start();
			AREvents.GetInstance().RaiseChangeARToggle(true);
		}

		private void turnAROff()
		{
			Vuforia.ObjectTracker tracker = Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>();
			if(tracker != null)
				tracker.Stop();
			AREvents.GetInstance().RaiseChangeARToggle(false);
		}

		/// <summary>
		/// Stops the presentation, deletes the cached files and the unpacked datasets, marks their
		/// URLs as not cached, forgets the content version and revision so the server sends the
		/// whole revision again, then runs the update.
		/// </summary>
		private void clearCache()
		{
			Debug.LogWarning("AppRoot . clear cache");
			AppRootEvents.GetInstance().RaiseStopPresentation();

			if(deviceFileInfo != null)
			{
				foreach(UrlInfoVO url in deviceFileInfo.getAllUrlInfoVO())
				{
					if(string.IsNullOrEmpty(url.local_url) && url.status <= 0)
						continue;
					string path = BundleHelper.GetPersistentPath(url.local_url);
					if(path != null && File.Exists(path))
						File.Delete(path);
					UrlInfoVO uncached = url.Clone();
					uncached.local_url = null;
					if(uncached.status > 0)
						uncached.status = 0;
					deviceFileInfo.commit(uncached);
				}
				// The saved revision is forgotten too, so the next start asks for the whole revision
				// even if this update fails.
				ResultRevisionVO current = deviceFileInfo.getCurrentRevision();
				if(current != null)
					current.revision = NO_REVISION;
				deviceFileInfo.Save();
			}

			string tracks = UrlHelper.GetFolderToTrack();
			if(Directory.Exists(tracks))
				Directory.Delete(tracks, true);

			PlayerPrefs.DeleteKey(CONTENT_VERSION_KEY);
			PlayerPrefs.Save();
			// Also the version DeviceInfo keeps to save when an update ends.
			if(deviceInfo != null)
				deviceInfo.SetCurrentInfoVersionControlId(0);
			revision = NO_REVISION;

			ContentEvents.GetInstance().RaiseUpdate();
		}

		/// <summary>
		/// Forgets every saved device value (device id, registration, PIN, token, content version)
		/// and loads the scene again.
		/// </summary>
		private void resetApp()
		{
			Debug.LogWarning("AppRoot . reset");
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
			revision = null;
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
}
