/*
 * Opens the AR session. It loads every Vuforia dataset XML found under the tracking folder's
 * subfolders, groups the active image targets and swaps the splash and load screens for the GUI.
 * Play rescans the folder, subscribes loadTracks to AR toggles and asks AR to turn on; the first
 * toggle to true unsubscribes and builds the list of XML paths. Update then loads one dataset per
 * frame until the list runs out. A missing or empty folder, or an empty list, goes straight to
 * organizeTracks, which raises finished.
 */
using UnityEngine;
using System;
using System.IO;
using MagicTV.abstracts;
using ARM.animation;
using System.Collections.Generic;
using MagicTV.globals.events;

namespace MagicTV.processes.presentation
{
	public class OpenProcessComponent : GenericStartableComponentControllAbstract
	{

		public MagicTV.abstracts.screens.GeneralScreenAbstract melneRaGui;
		public GameObject trackingContainer;
		public Vuforia.TrackerManager trackerManager;	

        private string[] foldersTracks;
		private string _trackFolder;

		public Vuforia.ImageTargetBehaviour[] DebugImgTargetsObj;
		public GameObject DebugRoot;

		public override void prepare ()
		{
			checkTrackingFolders();
			RaiseComponentIsReady();
		}
		
		protected List<Vuforia.ObjectTracker> _imageTrackers = new List<Vuforia.ObjectTracker>();


		private void loadAllDataSet()
		{

			// After finishing, another toggle loads nothing.
			if(_isFinished)
				return;

			if(foldersTracks == null || foldersTracks.Length == 0){
				step2();
				return;
			}

			createDataList();
		}	

		private int _indexLoadDataset;
		private bool _startLoadDataset;
		private List<string> dataXmlList; 

		private void createDataList(){
			
			dataXmlList = new List<string>(); 
			for (int i = 0; i < foldersTracks.Length; i++) {
				// Paths are joined by plain concatenation: "base/" + "t1" gives "base/t1", and a
				// file x.xml becomes "base/t1/x.xml". No separator is inserted after _trackFolder.
				string folderPath = _trackFolder + foldersTracks [i];
				if(!ARM.utils.io.ARMFileManager.Exists(folderPath))
					continue;

				FileInfo[] files = ARM.utils.io.ARMFileManager.GetFilesOfDirectory(folderPath,"*.xml");
				
				if(files != null){
					foreach(FileInfo file in files ){
						dataXmlList.Add(folderPath + "/" + file.Name);
					}
				}
			}
			
			startLoadDatasetFolder();
			
		}

		private void startLoadDatasetFolder(){
			// An empty list finishes immediately instead of waiting for Update.
			if(dataXmlList.Count > 0){
				_indexLoadDataset = 0;
				_startLoadDataset = true;	
			}else{
				step2();
			}
		}
		void Update(){
			if(_startLoadDataset)
				loadNextDataset();
		}
		
		private void loadNextDataset(){

			// Checked before loading, so step2 runs one frame after the last dataset: with two
			// files, frames 1 and 2 load and frame 3 calls step2.
			if(_indexLoadDataset >= dataXmlList.Count){
				_startLoadDataset = false;
				step2();
				return;
			}
			
			string finalPathToLoad = dataXmlList[_indexLoadDataset];
			// Passing true enables extended-tracking persistence on the tracker for each dataset.
			loadLocalDataset(finalPathToLoad, true);




			_indexLoadDataset++;
		}


		/// <summary>
		/// Each call fetches the same ObjectTracker, so _imageTrackers may hold it once per dataset
		/// loaded.
		/// </summary>
		private void loadLocalDataset(string xmlFilePath, bool persistTrack = false)
		{
			trackerManager = Vuforia.TrackerManager.Instance;
			Vuforia.ObjectTracker imageTracker = trackerManager.GetTracker<Vuforia.ObjectTracker>();
			
			_imageTrackers.Add(imageTracker);
			
			Vuforia.DataSet dataSet = imageTracker.CreateDataSet();
			
			dataSet.Load(xmlFilePath,Vuforia.VuforiaUnity.StorageType.STORAGE_ABSOLUTE);
			
			
			imageTracker.ActivateDataSet(dataSet);

			imageTracker.PersistExtendedTracking(persistTrack);
		}
		
		public override void Play()
		{
			base.Play();
			checkTrackingFolders();
			
			 AppRootEvents.GetInstance().GetAR().AddChangeARToggleHandler(this.loadTracks);
			 // Subscribing before the request lets a toggle raised during it reach loadTracks.
			 AppRootEvents.GetInstance().GetAR().RaiseWantToTurnOn();
		}

		private void checkTrackingFolders(){
			
			_trackFolder = MagicTV.utils.UrlHelper.GetFolderToTrack();
			
			Debug.LogError("UU PASTA DE TRACKINGS " + _trackFolder);
			// A null result is treated like an empty array by loadAllDataSet.
			foldersTracks = ARM.utils.io.ARMFileManager.GetChildDirectoryNames(_trackFolder);
			
			if(foldersTracks == null)
			{
				Debug.LogError("UU e achamos nada, debug null filho de uma puta!");
				return;
			}
			Debug.LogError("UU e achamos" + foldersTracks.Length);
			
		}

		private void loadTracks(bool b)
		{
			if(!b)
				return;
			// Unsubscribing on the first true keeps later toggles from loading the datasets again.
			AppRootEvents.GetInstance().GetAR().RemoveChangeARToggleHandler(this.loadTracks);
			// Only scanning and list building run inside this try; the datasets themselves load
			// later from Update, outside it.
			try {
			loadAllDataSet();
			}catch(UnityException ex){
				
				Debug.LogError("UnityException ao carregar dataset !!! " + ex);
			}catch(Exception ex){
				
				Debug.LogError("UnityException ao carregar dataset !!! " + ex);
			}
		}
		
		
		private void step2()
		{
			organizeTracks();
		}
		
		private void organizeTracks()
		{
			GameObject holder=new GameObject("tracks");
			// Without a container, the holder stays at the scene root.
			if(trackingContainer!=null)
				holder.gameObject.transform.parent=trackingContainer.transform;
			
			Vuforia.ImageTargetBehaviour[] imageTargets = FindObjectsOfType<Vuforia.ImageTargetBehaviour> ();
			
			
			
			// i counts every target found, so names skip numbers where inactive targets are passed
			// over.
			for(int i=0;i<imageTargets.Length;i++)
			{
				Vuforia.ImageTargetBehaviour itb=imageTargets[i];
				if(itb.gameObject.activeInHierarchy)
				{
					itb.gameObject.transform.parent=holder.transform;
					itb.gameObject.name="Track "+i;
				}
			}
			
			MagicTV.abstracts.screens.InitialSplashScreen.Instance.hide();
			MagicTV.abstracts.screens.LoadScreenBar.Instance.hide();
			
			
			
			if(melneRaGui != null)
				melneRaGui.show();
			

			
			
			RaiseOnFinishedEventHandler();
		}
		
		
		public override void Stop()
		{
			// AR is asked to turn off before the base stop runs.
			AppRootEvents.GetInstance().GetAR().RaiseWantToTurnOff();
		    base.Stop();
			
		}
		
		public override void Pause(){
			
		}
		
	}
	
	
}
