/*
 * Presentation actor that loads a 3D model from an asset bundle stored on the device, parents it
 * under this object and opens an external link when the model is touched. SetBundleVO finds the
 * bundle's local path and applies the actor config. prepare runs once: it loads the bundle from
 * disk or reuses one from a static cache shared by all instances, instantiates the bundle's main
 * asset and reads the link metadata. It also groups any actor components nested in the model under
 * a sub-manager. Readiness is raised only after the PlayMaker FSM calls FSMIsReady and, when
 * nested actors exist, their group is ready. Playback calls become FSM events plus showing or
 * hiding the object.
 */
using System.Collections.Generic;

using UnityEngine;

using System.IO;

using ARM;
using ARM.utils.request;
using ARM.utils.io;
using ARM.utils.cron;

using MagicTV;
using MagicTV.abstracts;
using MagicTV.vo;
using MagicTV.globals;
using MagicTV.utils;
using MagicTV.processes;

using ARM.abstracts.components;

using ARM.components;


namespace MagicTV.in_apps
{
	public class MelneRaAssetBundlePresentation : MelneRa.MelneRaActorAbstract {

		/// <summary>
		/// Set in Start; null when the object has no PlayMakerFSM, and every FSM call checks for
		/// that.
		/// </summary>
		protected PlayMakerFSM _FSM;

		// Asset Bundle stuff...
		protected static Dictionary<string, AssetBundle> _AssetBundleLib;
		
		private ARMSingleRequest _requestModel3D;
		/// <summary>
		/// Path of the downloaded bundle file; prepare refuses to load when it is empty or the file
		/// is missing.
		/// </summary>
		private string _localFileSystemAssetPath;
		
		
		protected string _externalLink;
		/// <summary>
		/// Milliseconds to wait between a press and opening the link; 0 opens it at once.
		/// </summary>
		protected int _delayToOpenLink = 0 ;

		private bool _doPrepareAlreadyCalled;
		
		protected GameObject _loadedModel3d;

		private bool _FSMIsReady;

		private bool _hasInternalApps;

		private bool _InternalAppsAreReady;

		public MagicTV.abstracts.MelneRaAbstract[] DebubInternalInApps;

		/// <summary>
		/// Instance ids of every game object with a collider on or under the model; a raycast hit
		/// on any of them opens the link.
		/// </summary>
		private List<int> _clickGOInstanceID;

		private bool _hasClick;
		private bool _clickLocked;
		private GroupMelneRaAbstractComponentsManager subInternalInApps;
		void Start(){
			_FSM = this.gameObject.GetComponent<PlayMakerFSM>();
		}

		public override void SetBundleVO(MagicTV.vo.BundleVO bundle){
			base.SetBundleVO(bundle);

			// The cache is static and keyed by file name only, so bundles with the same file name
			// in different folders share one entry.
			if(_AssetBundleLib == null){
				_AssetBundleLib = new Dictionary<string, AssetBundle>();
			}

			_vo = bundle;

			// When several files have this type, the path of the last one is kept.
			foreach(MagicTV.vo.FileVO fileVO in _vo.files){
				if(fileVO.type == "assetbundle.unity3d"){
					_localFileSystemAssetPath = BundleHelper.GetPersistentPath(BundleHelper.GetFileDownloadPath(_vo, BundleHelper.getSingleURLInfo(fileVO)));
				}
			}

			applyActorConfig(bundle);
			transformFromVO(bundle);
		}


		private void prepareModel3D(string assetPath){
			ARMRequestVO vo = new ARMRequestVO("file://"+assetPath);
			AssetBundle alreadyLoadedAsset;
			// A cache hit instantiates synchronously; a missing or null entry falls through to
			// loading from disk.
			if(_AssetBundleLib.TryGetValue(ARMFileManager.GetFileName(vo.Url),out alreadyLoadedAsset) && alreadyLoadedAsset != null){
					instantiateLoadedAssetBundle(alreadyLoadedAsset);
					return;
			}

			// The load completes asynchronously into onAssetBundleLoaded.
			_requestModel3D = ARMSingleRequest.GetNewInstance(vo);
			_requestModel3D.Events.AddCompleteEventhandler(onAssetBundleLoaded);
			_requestModel3D.Load();
		}
		private void onAssetBundleLoaded(ARMRequestVO vo){

			Debug.LogWarning(vo.Url);
			// Dictionary.Add throws on a duplicate key, e.g. when two instances load the same file
			// name before either has finished.
			_AssetBundleLib.Add(ARMFileManager.GetFileName(vo.Url),vo.Request.assetBundle);
			instantiateLoadedAssetBundle(vo.Request.assetBundle);

			// The request is disposed after the bundle is cached and instantiated; the bundle
			// itself stays loaded in the cache.
			vo.Request.Dispose();


			Caching.CleanCache();
		}
		
		private void instantiateLoadedAssetBundle(AssetBundle model_asset){

			try{
				// The cast throws when the main asset is not a GameObject; the catch then shows a
				// native alert and stops the last presentation, so nothing below runs.
				_loadedModel3d = (GameObject) Instantiate(model_asset.mainAsset);

			}
			catch(System.Exception){ 
				
				new MobileNativeMessage("Atenção", "Apresentação não compatível com sua versão do aplicativo.", "OK");
				
				PresentationController.Instance.StopLastPresentation();
				return;
			}
			
			// Link metadata is read and colliders collected on the freshly instantiated model.
			checkLink(_loadedModel3d);
			
			// Assigning transform.parent keeps the world pose and changes local values, so the
			// model's own local scale, rotation and position are saved here and restored after
			// parenting.
			Vector3 scale = _loadedModel3d.transform.localScale;
			Vector3 positon = _loadedModel3d.transform.localPosition;
			Quaternion rotation = _loadedModel3d.transform.localRotation;
			
			_loadedModel3d.transform.parent = transform;
			
			_loadedModel3d.transform.localScale = scale;
			_loadedModel3d.transform.localRotation = rotation;
			 

			_loadedModel3d.transform.localPosition = positon;

			configInternalApps();

		
			// The model starts hidden; Play shows it.
			Hide();
		}

		public void FSMIsReady(){
			_FSMIsReady = true;
			Debug.LogWarning(" FSM is REady");
			// Equivalent to !_hasInternalApps || _InternalAppsAreReady; whichever of this and
			// InternalAppsReady arrives second schedules readiness.
			if(!_hasInternalApps || (_hasInternalApps && _InternalAppsAreReady ) ){
				Debug.LogWarning(" Component is Ready");

				// Readiness is raised 500 ms later rather than directly.
				EasyTimer.SetTimeout(RaiseComponentIsReady, 500);
			}
		}

		private void InternalAppsReady(){
			Debug.LogWarning(" InternalAppsReady");
			_InternalAppsAreReady = true;

			// If the FSM is not ready yet, FSMIsReady schedules readiness when it arrives.
			if(_FSMIsReady){
				EasyTimer.SetTimeout(RaiseComponentIsReady, 500);
			}
		}



		private void checkLink(GameObject model3d){
			if(_vo!=null && _vo.metadata!=null){
				// A later "external_link" entry replaces an earlier one; the delay entry may come
				// before or after it.
				for(int i=0; i<_vo.metadata.Length; i++){
					MetadataVO meta = _vo.metadata[i];
					if(meta.key == "external_link"){
						setExternalTo(meta.value, model3d);
					}
					else if(meta.key == "external_link_delay"){
						// Non-numeric text gives 0; only a positive value changes the delay, in
						// milliseconds.
						int delay;
						int.TryParse(meta.value, out delay);
						if(delay > 0){
							_delayToOpenLink = delay;
						}
					}
				}
			}
		}

		private void setExternalTo(string value, GameObject model3D){
			// An empty or null value leaves the link and click state as they were.
			if(value == string.Empty || value == null){
				return;
			}
			_externalLink = value;
		
			Collider[] baseColliders = model3D.GetComponents<Collider>();
			Collider[] goColliders = model3D.GetComponentsInChildren<Collider>();
			

			// GetComponentsInChildren also returns the root's own colliders, so a model with no
			// collider anywhere disables clicking; root ids end up listed twice, which IndexOf
			// tolerates.
			if(goColliders.Length == 0){
				_hasClick = false;
				return;
			}

			_clickGOInstanceID = new List<int>();
			for(int i =0; i<goColliders.Length; i++){
				_clickGOInstanceID.Add(goColliders[i].gameObject.GetInstanceID());
			}

			for(int i =0; i<baseColliders.Length; i++){
				_clickGOInstanceID.Add(baseColliders[i].gameObject.GetInstanceID());
			}

			_hasClick = true;

		}

		private void openLink(){
			if(_analytics!=null){
				// "link_press" is logged on every accepted press, "link_open" only when the URL is
				// actually opened.
				_analytics.CustomEvent("link_press", _externalLink);
			}
			
			if(_externalLink != null){
				// E.g. a delay of 2000 opens the URL 2 seconds after the press.
				if(_delayToOpenLink > 0){
					EasyTimer.SetTimeout(doOpenLink,_delayToOpenLink);
				}else{
					doOpenLink();
				}
			}
		}

		private void doOpenLink(){
			if(_analytics!=null){
				_analytics.CustomEvent("link_open", _externalLink);
			}

			Application.OpenURL (_externalLink);
		}
		
		
		void LateUpdate () {
			checkClick();
		}

		void UnlockClick(){
			_clickLocked = false;
		}

		private void checkClick(){
			if(!_hasClick){
				return;
			}
			if(_clickLocked){
				return;
			}
			
			// Any held touch or held left button counts, so holding over the model fires again
			// each time the lock expires.
			if(Input.touchCount == 0 && !Input.GetMouseButton(0)){
				return;
			}
			
			RaycastHit hit;
			Ray ray = getRay();
			
			if(Physics.Raycast(ray, out hit)){
				Debug.DrawLine(ray.origin, hit.point);
				// Only the nearest collider hit counts; another collider in front of the model
				// blocks the click.
				if(_clickGOInstanceID.IndexOf(hit.collider.gameObject.GetInstanceID())>=0){
					openLink();
					
					_clickLocked = true;
					
					// The lock lasts at least 3000 ms and at least the link delay, e.g. a 5000 ms
					// delay locks for 5 s, so a new press cannot be accepted before the delayed
					// link opens.
					EasyTimer.SetTimeout(UnlockClick, Mathf.Max(3000, _delayToOpenLink));
				}
			}
		}
		
		private Ray getRay(){
			// With two or more touches the mouse position is used instead of any touch.
			if(Input.touchCount == 1)
				return Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
			return Camera.main.ScreenPointToRay(Input.mousePosition);
		}






		public override void prepare(){
			// Runs once; a missing or empty path logs an error and returns without loading or
			// raising readiness.
			if(_doPrepareAlreadyCalled){
				return;
			}

			_doPrepareAlreadyCalled = true;
			
			if(string.IsNullOrEmpty(_localFileSystemAssetPath) || !File.Exists(_localFileSystemAssetPath)){
				Debug.LogError("Caminho do asset 3D não existe.");
				return;
			}
			prepareModel3D(_localFileSystemAssetPath);
		}
		
		public override void DoRun(){
			Debug.Log("AssetBundle RUN");
			ActorRun();
		}
		
		public override void DoStop(){
			Debug.Log("AssetBundle STOP");
			ActorStop();
		}

		public override void Dispose(){
			// Unloads and clears every bundle in the shared static cache, not only this
			// instance's; Unload(true) also destroys objects loaded from those bundles.
			foreach(KeyValuePair<string,AssetBundle> item in _AssetBundleLib){
				item.Value.Unload(true);
			}
			_AssetBundleLib.Clear();

			// Destroying the object triggers OnDestroy, which removes the separate sub-manager
			// object.
			GameObject.DestroyImmediate(this.gameObject);
		}
		public override string GetMelneRaName (){
			return "MelneRaAssetBundlePresentation";
		}
		public override void Play(){
			Debug.Log("AssetBundle Play");
			Show ();
			// Nested actors run on each Play and are stopped by Hide.
			if(subInternalInApps != null){
				subInternalInApps.Run();
			}

			if(_FSM!=null){
				_FSM.SendEvent("OnPlay");
			}
		}
		public override void Pause(){
			Debug.Log("AssetBundle Pause");
			if(_FSM!=null){
				_FSM.SendEvent("OnPause");
			}
		}
		public override void RewindAndPause(){
			Debug.Log("AssetBundle Rewind");
			if(_FSM!=null){
				_FSM.SendEvent("OnRewind");
			}
		}
		public override void RewindAndPlay(){
			Debug.Log("AssetBundle Rewind+Play");
			if(_FSM!=null){
				_FSM.SendEvent("OnRewind");
			}
			// Play then sends OnPlay and shows the object after the rewind.
			Play ();
		}
		public override void Hide(){
			Debug.Log("AssetBundle HIDE");
			if(_FSM!=null){
				_FSM.SendEvent("OnHide");
			}
			SELRODOR.display.SimpleView.Hide(this.gameObject);

			if(subInternalInApps == null)
				return;

			subInternalInApps.Stop();
		}
		public override void Show(){
			Debug.Log("AssetBundle SHOW");
			if(_FSM!=null){
				_FSM.SendEvent("OnShow");
			}
			SELRODOR.display.SimpleView.Show(this.gameObject);
		}

		private void configInternalApps(){

			if(_loadedModel3d == null){
				return;
			}

			MagicTV.abstracts.MelneRaAbstract[] inAppsContainer = _loadedModel3d.GetComponentsInChildren<MagicTV.abstracts.MelneRaAbstract>();

			this.DebubInternalInApps = inAppsContainer;

			if(inAppsContainer == null || inAppsContainer.Length <= 0){
				return;
			}

			_hasInternalApps = true;

			// The sub-manager lives on a new parentless game object, which is why OnDestroy
			// destroys it explicitly.
			GameObject go = new GameObject(this.GetMelneRaName() + "_itens");

			subInternalInApps  = go.AddComponent<GroupMelneRaAbstractComponentsManager>();

			subInternalInApps.keepGameObjectHierarchy = true;
			subInternalInApps.SetComponents(inAppsContainer);

			// A synthetic bundle for the nested actors sets PlayOnRun, ResetOnStop and HideOnStop
			// to "False" and shares this bundle's file list.
			MagicTV.vo.BundleVO bundle = new BundleVO();

			bundle.metadata = new MetadataVO[3];
			bundle.metadata[0] = new MetadataVO();
			bundle.metadata[0].key = "PlayOnRun";
			bundle.metadata[0].value = "False";
			bundle.metadata[1] = new MetadataVO();
			bundle.metadata[1].key = "ResetOnStop";
			bundle.metadata[1].value = "False";
			bundle.metadata[2] = new MetadataVO();
			bundle.metadata[2].key = "HideOnStop";
			bundle.metadata[2].value = "False";

			bundle.files = _vo.files;

			// Attached before SetBundleVO and prepare so readiness raised during prepare still
			// reaches InternalAppsReady.
			subInternalInApps.AddCompoentIsReadyEventHandler(InternalAppsReady );
			
			subInternalInApps.SetBundleVO( bundle);
			subInternalInApps.prepare();

		}

		public override void CustomAction (string action)
		{

		}
		private void OnDestroy(){
			if(subInternalInApps == null)
				return;
			Destroy(subInternalInApps.gameObject);
		}

	}
	
}
