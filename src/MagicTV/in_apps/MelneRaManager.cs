/*
 * Turns app names into running groups of presentations. prepare indexes the prefab list by
 * presentation name and waits for the device file info. Play gets the app's bundles, instantiates
 * one presentation per bundle and wraps them in a GroupMelneRaAbstractComponentsManager cached
 * under the app name. It then stops and disposes the previous app and runs the new group once it
 * is ready, showing the loader in between. Stop halts a group without disposing it, and bundle
 * metadata also drives the lights object, metadata events and analytics. prepare must run before
 * Play, since it creates the cache and the prefab lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ARM.utils.request;
using ARM.components;
using MagicTV.abstracts;
using MagicTV.abstracts.screens;
using MagicTV.processes;
using MagicTV.vo;
using MagicTV.utils;
using MagicTV.globals.events;
using MagicTV.globals.events.analytics;
using ARM.device;
using MagicTV.globals;
using MagicTV.abstracts.device;
using MelneRa;
using MagicTV.in_apps;


namespace MagicTV.in_apps
{
	public class MelneRaManager : MelneRaManagerAbstract
	{
		
		private bool _chekStartVuforia;
		
		
		
		public string DebugTrackSimulate;
		public bool DebugEventTrackInSimulate;
		public bool DebugEventTrackOutSimulate;

		private static GameObject _melneRaMagicTVDemo;
		
	
		public DeviceFileInfoAbstract deviceFileInfo;
		
		protected Dictionary<string, GroupMelneRaAbstractComponentsManager> _melneRaMemoryCache;
		protected Dictionary<string, GroupMelneRaAbstractComponentsManager> _melneRaMemoryCacheByInAppsOpened;

		

		public GameObject loader;
		public GameObject luzes;
		
		public string melneRaName;
		public bool addMelneRaNow;
		
		public MelneRaAbstract [] MelneRaTypes;
		protected Dictionary<string, MelneRaAbstract> _melneRaTypesList;
		
		private GroupMelneRaAbstractComponentsManager _currentPresentation;
		private MelneRaAnalytics _currentAnalytics;

		private string _lastAppName;
		private string _appNameToRunNow;

		
		public MelneRaManager ()
		{
		}
		
		private void Update ()
		{
			// Inspector toggles that simulate tracking. When both are set in one frame, the Play
			// path returns, so the stop toggle is handled on the next frame.
			if (DebugEventTrackInSimulate) {
				DebugEventTrackInSimulate = false;
				
				if (DebugTrackSimulate != string.Empty && DebugTrackSimulate != null) {
					Play (DebugTrackSimulate);
					return;
				}
			}
			
			if (DebugEventTrackOutSimulate) {
				DebugEventTrackOutSimulate = false;
				Stop ();
			}
		}

		
		/// <summary>
		/// Builds a lookup from prefab to its GetMelneRaName. Two prefabs with the same name make Add
		/// throw.
		/// </summary>
		public override void prepare ()
		{
			
			_melneRaMemoryCache = new Dictionary<string, GroupMelneRaAbstractComponentsManager> ();
			_melneRaTypesList = new Dictionary<string, MelneRaAbstract> ();
			
			for (int i = 0; i < MelneRaTypes.Length; i++) {
				_melneRaTypesList.Add (MelneRaTypes [i].GetMelneRaName(), MelneRaTypes [i]);
			}
			
			
			AppRootEvents.GetInstance().onRaiseStopPresentation += KillCurrentPresentation;
		

			// Readiness is chained to deviceFileInfo: when it is not ready, this manager raises
			// ready only once deviceFileInfo does, and luzes is left untouched on that path.
			if (!deviceFileInfo.isComponentIsReady()) {
				deviceFileInfo.AddCompoentIsReadyEventHandler(new OnEvent(RaiseComponentIsReady));
				deviceFileInfo.prepare();
				return;
			}
			if (luzes != null)
				luzes.SetActive(false);
			RaiseComponentIsReady();

		}

		
		void KillCurrentPresentation() {
		
			// doDisposeCurrent acts on _lastAppName, so the group from the most recent Play is
			// disposed and dropped from the cache.
			doDisposeCurrent(_lastAppName);
		}
		
		
		
		
		public void showLoader ()
		{
			if (loader != null)
				loader.SetActive (true);
		}
		
		public void hideLoader ()
		{
			if (loader != null)
				loader.SetActive (false);
		}
		
		protected MelneRaAbstract getMelneRaByBundle (BundleVO bundle)
		{
			
			string prefabName = BundleHelper.GetPrefabNameByBundle (bundle);
			if (prefabName == null || prefabName == string.Empty) {
				AppRootEvents.LogError ("MelneRaManager", "tentou encontrar o nome do prefab mas veio null .");
				return null;
			}
			
			MelneRaAbstract prefab = getPresentationPrefab (prefabName);
			if (prefab == null) {
				AppRootEvents.LogError ("MelneRaManager", "tentou instanciar um prefab de nome (" + prefabName + ") que não foi encontrado.");
				return null;
			}

		
			MelneRaAbstract melneRaInst = Instantiate (prefab);
			
			
			// The loading-circle hide is registered before SetBundleVO, so it runs when the new
			// instance raises ready.
			melneRaInst.AddCompoentIsReadyEventHandler(new OnEvent(LoadScreenCircle.Instance.HideNow));
						
			melneRaInst.SetBundleVO(bundle);
			
			melneRaInst.name = "melneRa_" + bundle.id;

			
			// The previous analytics object is stopped even when this bundle has no id, and
			// _currentAnalytics still holds it afterwards. With several bundles that each carry a
			// "GoogleAnalytics" id, each new one stops the one before, so only the last stays
			// current.
			if (_currentAnalytics != null) {
				_currentAnalytics.stop();
			}
			
			string googleAnalyticsID;
			
			googleAnalyticsID = BundleHelper.GetMetadataSingleValueByKey("GoogleAnalytics", bundle.metadata);
			if (googleAnalyticsID != null) {
				_currentAnalytics = MelneRaAnalytics.GetAnalytics(bundle.name, googleAnalyticsID);
				
				if (_currentAnalytics != null) {
					_currentAnalytics.init();
					melneRaInst.SetAnalytics(_currentAnalytics);
				}
				
			}

			return melneRaInst;
			
		}
		
		private MelneRaAbstract getPresentationPrefab (string prefabName)
		{
			if (_melneRaTypesList.ContainsKey(prefabName)) {
				return _melneRaTypesList [prefabName];
			}
			return null;
		}
		

		
		protected MelneRaAbstract[] getMelneRaByString (string appContext)
		{
			
			Debug.Log("*appContext   "+appContext);
			BundleVO[] bundles = deviceFileInfo.getBundles (appContext);
		
			if (bundles == null)
				return null;
				
			string bundleIds = string.Empty;
			
			foreach (BundleVO bund in bundles) {
				bundleIds += bund.id + "_";
			}
			
			if (bundles != null && bundles.Length > 0) {
				
			   
				MelneRaAbstract[] inAppsArray = new MelneRaAbstract[bundles.Length];
				
				
				// When any bundle still needs files, the download starts and null is returned.
				// Play then logs that the app was not found and builds nothing, and a later Play
				// with the same name tries again.
				MelneRaOnDemandDownloadManager downloader = new MelneRaOnDemandDownloadManager (bundles);
				
				if(downloader.HasFileToDownload())
				{
					Debug.Log("Vai Baixar");
					downloader.Download ();
					return null;
				}
			
				bool light = false;

				if (luzes)
					luzes.SetActive(false);

				List<string> _EventsString = new List<string>();

				//limpa todos os eventos da aplicaçao anterior
				Reset();


				
				for (int i = 0; i < bundles.Length; i++) {
					BundleVO bundle = bundles [i];
					inAppsArray [i] = getMelneRaByBundle (bundle);
					
					// Once a bundle says "light" is true, later bundles are not checked and luzes
					// stays on. For example, bundles with "false", "true" and no key turn luzes on
					// at the second bundle. bool.Parse throws on any other text.
					if(!light)
					{
						string strLight  = BundleHelper.GetMetadataSingleValueByKey ("light", bundle.metadata);
						
						if(strLight != string.Empty && strLight != null)
						{
							light = bool.Parse(strLight);									
						}
					}
					
					if(light && luzes)
						luzes.SetActive(true);
					
					

					string[] events = BundleHelper.GetMetadataValuesByKey ("Event", bundle.metadata);



					// Each bundle's "Event" values are raised right away, in bundle order, while
					// the presentations are still being built.
					if(events != null) {
						_EventsString = events.ToList();
						
						MelneRaEventDispatcher.GetInstance().treatToRaiseEvents(_EventsString);
					}
					

					
					// Only the first bundle is announced, and its id must parse as an int or
					// int.Parse throws.
					if(i == 0)
					{
						TransformEvents.RaiseBundleID (int.Parse(bundle.id));
						TransformEvents.RaiseMelneRa(inAppsArray[i]);	
					}
					

				}
				Debug.LogWarning ("[ TIME DEBUG ] (" + PresentationController.getTotalTime () + ") MelneRaManager . getMelneRaByStribng 4 ! " + appContext);
				return inAppsArray;
			}
		
			Debug.Log("bundles veio null");
			return null;
		}
		
		
		
		
		
		
		
		
		
		
		public override void Play (string appName)
		{
			DeviceControll.vibrate();
			Debug.Log("[ Play ] ("+_melneRaMemoryCache.ContainsKey(appName) +") para o appName " + appName);
			// A cache hit skips getMelneRaByString, so Reset, the metadata events and the light
			// check do not run again for that app.
			if (!_melneRaMemoryCache.ContainsKey(appName))
			{
				
				
				
				
				MelneRaAbstract[] inAppsArray = getMelneRaByString(appName);
				
				if(inAppsArray == null || inAppsArray.Length == 0)
				{
					Debug.LogWarning ("[ TIME DEBUG ] (" + PresentationController.getTotalTime () + ") MelneRaManager . Play | Nao encontrou o app  " + appName);
					return;	
				}
				
				GameObject objectManager = new GameObject (appName);
				GroupMelneRaAbstractComponentsManager managerGroup = objectManager.AddComponent<GroupMelneRaAbstractComponentsManager> ();
				managerGroup.SetComponents (inAppsArray);
				_melneRaMemoryCache.Add (appName, managerGroup);
			}
			
			// The running group is stopped first, and disposal happens only when switching names.
			// Playing A then B disposes A's group and removes it from the cache, so playing A
			// again rebuilds it, while playing A twice keeps the same group.
			if(_currentPresentation != null)
			{
				_currentPresentation.Stop ();
			}
			
			
			disposeCurrent (appName);
			
			_lastAppName = appName;
			_appNameToRunNow = appName;
			doPlay ();
			ScreenEvents.GetInstance ().showCurrentCaption ();
		}

		public void Reset()
		{
			MelneRaEventDispatcher.GetInstance().raiseReset();
		}
		
		private void disposeCurrent (string appName)
		{
			if (_lastAppName != null && _lastAppName != appName) {
				doDisposeCurrent (appName);
			}
		}
		
		private void doDisposeCurrent (string appName)
		{
			if (_lastAppName != null && _melneRaMemoryCache.ContainsKey (_lastAppName)) {
				_melneRaMemoryCache [_lastAppName].Dispose ();
				_melneRaMemoryCache.Remove (_lastAppName);
				_lastAppName = null;
			}
		}
		
		
		private void doPlay ()
		{
			
			if (_appNameToRunNow == null)
				return;
				
			if (!_melneRaMemoryCache.ContainsKey(_appNameToRunNow)) {
				Debug.LogWarning ("MelneRaManager . não tem???");
				return;
			}
			
			_currentPresentation = _melneRaMemoryCache [_appNameToRunNow];
			
			// When the group is not ready, doPlay registers itself as the ready handler and
			// returns. On re-entry it checks _appNameToRunNow and the cache again, so a Stop or
			// dispose in the meantime cancels the deferred run.
			if (!_currentPresentation.isComponentIsReady()) {
				showLoader ();
				_currentPresentation.AddCompoentIsReadyEventHandler (new OnEvent (doPlay));
				_currentPresentation.prepare ();
				return;
			}
			
			hideLoader ();
			_currentPresentation.Run ();

			if (_currentAnalytics != null) {
				_currentAnalytics.Open();
			}
		}
			
		
		private void prepareCurrent ()
		{
			_currentPresentation.prepare ();
		}
		
		public override void Stop (string appName)
		{
			Debug.Log(" MelneRaManager Stop ");
			hideLoader ();
			
			// Clearing the pending name only on a match keeps a stop for another app from
			// cancelling this deferred run.
			if(appName == _appNameToRunNow)
				_appNameToRunNow = null;
			
			
			if (_currentAnalytics != null) {
				_currentAnalytics.Close();
			}

			// The named group is stopped but kept in the cache, so a later Play of that name
			// reuses it. For a name not in the cache, the current presentation is stopped instead.
			if (_melneRaMemoryCache != null && _melneRaMemoryCache.ContainsKey(appName))
			{
				Debug.Log(" _melneRaMemoryCache IF ");
				_melneRaMemoryCache[appName].Stop();
			}
			else
			{ // Evento de Tracking Perdido
				if(_currentPresentation != null)
				{
					Debug.Log(" _currentPresentation != null");
					_currentPresentation.Stop ();
				}	
			}
			
			
		}

		public override void Stop ()
		{
			base.Stop ();
		}

		public override void Pause ()
		{
			base.Pause ();
		}

		public override void Play ()
		{
			base.Play ();
		}
	}

	
}
