/*
 * Persists the current revision as JSON under the persistent path and indexes its bundles by
 * TrackingID value. prepare registers with AppRoot and loads revision.json through a WWW
 * coroutine, raising readiness when the read ends or at once when no file exists.
 * commit(ResultRevisionVO) marks URLs dropped from the new revision for deletion and reuses
 * entries whose md5 is unchanged. commit(UrlInfoVO) and delete patch the in-memory revision. Save
 * rebuilds the index and rewrites the file. getUncachedRevision returns a copy that holds only
 * tracking-type URLs still waiting for download.
 */
namespace MagicTV.globals {
	using System;
	using System.IO;
	using System.Text;
	using System.Linq;
	using System.Xml.Serialization;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using MagicTV.abstracts;
	using MagicTV.utils;
	using MagicTV.vo;
	
	using ARM.utils.io;
	
	using LitJson;
	
	public class DeviceFileInfoJson : MagicTV.abstracts.device.DeviceFileInfoAbstract {
		
		/// <summary>
		/// Maps a TrackingID value to the bundles that carry it; getBundles reads this index.
		/// </summary>
		protected Dictionary<string, List<BundleVO>> _indexedBundles;
		/// <summary>
		/// Array copies of the _indexedBundles lists, refreshed key by key in cacheBundle.
		/// </summary>
		protected Dictionary<string, BundleVO[]> _indexedBundlesArray;
		
		private ResultRevisionVO _currentRevisionResult;
		/// <summary>
		/// Set before the file read starts, so a second prepare during a pending read logs an error
		/// and returns without raising readiness.
		/// </summary>
		private bool _prepareAllreadyCalled;
		
		/// <summary>
		/// URLs of the previous revision that the last commit dropped; getUrlInfoVOToDelete reads
		/// them.
		/// </summary>
		private List<UrlInfoVO> _urlsToDelete;
		
		public string _localFolderOfJson = "deviceInfo";
		protected string _fileName = "revision.json";
		
		public DeviceFileInfoJson() {
			instance = this;
			
		}

		public override void prepare()
		{
			// When the component is already ready, readiness is raised again for a later caller
			// and the file is not reloaded.
			if(_isComponentReady){
				this.RaiseComponentIsReady();
				return;
			}
			if(_prepareAllreadyCalled){
				Debug.LogError("DeviceFileInfoJson . Prepare Allready Called");
				return;
			}
			_prepareAllreadyCalled = true;

			Debug.LogError("DeviceFileInfoJson . prepare");
			AppRoot.deviceFileInfo = this;
			// The indexes are created only here, and populateIndexedBundles and getBundles use
			// them without null checks, so prepare has to run first.
			if(_indexedBundles == null){
				_indexedBundles = new Dictionary<string, List<BundleVO>>();
				_indexedBundlesArray = new Dictionary<string, BundleVO[]>();
			}
			this.getResultRevisionFromFile();
		}
		
		private string getJsonLocalFileUrl(){
			return BundleHelper.GetPersistentPath(this._localFolderOfJson + "/" + this._fileName);
		}
		
		private string getJsonLocalFolder(){
			return BundleHelper.GetPersistentPath(this._localFolderOfJson);
		}
		
		private void getResultRevisionFromFile() {
			string pathToFile = getJsonLocalFileUrl();
			Debug.LogError("!!!!!!!!!@@@@@@@@@@@ !!!!!!! DeviceFileInfoJson . getResultRevisionFromFile " + pathToFile);
			if(ARMFileManager.Exists(pathToFile)){
				Debug.LogError("!!!!!!!!!@@@@@@@@@@@ !!!!!!! DeviceFileInfoJson . getResultRevisionFromFile le o conteudo ");
				// The file is read through WWW with a file URL, so the load is asynchronous;
				// FinishedRead raises readiness later.
				WWW www = new WWW("file://" + pathToFile);
				base.StartCoroutine(this.DoReadFile(www));

			}else{
				Debug.LogError("!!!!!!!!!@@@@@@@@@@@ !!!!!!! DeviceFileInfoJson . getResultRevisionFromFile COMPLETE ");
				this.RaiseComponentIsReady();
			}
			
		}
		
		private IEnumerator DoReadFile(WWW www) {
			yield return www;
			this.FinishedRead(www); 
		}
		
		private void FinishedRead(WWW www) {
			Debug.LogError("!!!!!!!!!@@@@@@@@@@@ !!!!!!! DeviceFileInfoJson . FinishedRead " + www.text);
			// On a read error or a JSON parse failure the revision stays as it was (null on a
			// first load). Readiness is still raised, so startup continues without a stored
			// revision.
			if(www.error == null){
				try{
					this.SetCurrentRevision(JsonMapper.ToObject<ResultRevisionVO>(www.text));
					this.populateIndexedBundles();
				}catch(JsonException){
					Debug.LogError(".INFO parser error");
				}
				
			}
			Debug.LogError("this._currentRevisionResult:" + _currentRevisionResult);
			this.RaiseComponentIsReady();
			
		}
		
		public override void populateIndexedBundles(){
			ResultRevisionVO revision = this.getCurrentRevision();
			if(revision == null)
				return;
			// Distinct compares MetadataVO references, so two entries with equal key and value
			// both stay; tracks keeps the tracking value once.
			List<MetadataVO> mdsList = revision.bundles.SelectMany(b=>b.metadata).Where(m=>m.key == "TrackingID").Distinct().ToList();
			
			// The list index and tracks are cleared; the array cache keeps entries for values
			// that no longer occur.
			_indexedBundles.Clear();
			tracks.Clear();
			// Each TrackingID entry adds the bundles whose metadata include that entry's id. When
			// two entries share a value, the second call appends to the first list, so a bundle
			// can be listed twice under one value.
			mdsList.ForEach(t =>{
				this.addBundle(t.value, revision.bundles.Where(b=>b.metadata.Any(m=>m.id == t.id)).ToList());
			});
		}
		
		private void addBundle(string value, List<BundleVO> list){
			if(!tracks.Contains(value))
				tracks.Add(value);
			if(_indexedBundles.ContainsKey(value)){
				for(int i = 0; i < list.Count; i++){
					_indexedBundles[value].Add(list[i]);
				}			
				this.cacheBundle(value);
				return;
			}
			
			// The passed list itself becomes the index entry, so later appends for the same value
			// extend it.
			_indexedBundles.Add(value, list);
			this.cacheBundle(value);
			
		}
		
		private void cacheBundle(string value){
			if(_indexedBundlesArray.ContainsKey(value)){
				_indexedBundlesArray[value] = _indexedBundles[value].ToArray();
				return;
			}
			
			_indexedBundlesArray.Add(value, _indexedBundles[value].ToArray());
		}
		
		public override ReturnDataVO commit(ResultRevisionVO revisionResult){
			Debug.LogError("DeviceFileInfoJson . commit " + revisionResult.revision);
			// Must run before SetCurrentRevision, because it compares against the old revision.
			// Each removed URL is written back into the new revision with status -1 when a file
			// with the same id exists there.
			this.setUrlsToDelete(this._currentRevisionResult,ref revisionResult);
			this.SetCurrentRevision(this.getFilteredRevision(revisionResult));
			
			Debug.LogError("this._currentRevisionResult:" + _currentRevisionResult);
			return new ReturnDataVO(){success = true};
		}
		
		private void setUrlsToDelete(ResultRevisionVO current, ref ResultRevisionVO newOne){
			
			this._urlsToDelete = new List<UrlInfoVO>();
			UrlInfoVO[] currentUrls = this.revisionToUrls(current);
			UrlInfoVO[] newUrls = this.revisionToUrls(newOne);
			foreach(var c in currentUrls){
				if(filterUrlFromId(newUrls, c.id) == null){
					// Status -1 marks a URL as dropped: getUncachedRevision skips it, and
					// getCachedUrlInfoVO, which needs a status above 0, leaves it out.
					c.status = -1;
					this.upgradeUrlIntoRevision(c, ref newOne);
					this._urlsToDelete.Add(c);
				}
			}
		}

		protected UrlInfoVO filterUrlFromId(UrlInfoVO[] urls, string id){
			if(urls == null)
				return null;
			if(urls.Length == 0)
				return null;
			// The first URL with the id (a file listed under several bundles repeats it); with no
			// match it returns null.
			return urls.Where(u => u.id == id).DefaultIfEmpty(null).First();
		}

		private ResultRevisionVO getFilteredRevision(ResultRevisionVO revisionResult){
			// With no earlier revision, every URL is taken as new.
			if(this._currentRevisionResult == null)
				return revisionResult;
			UrlInfoVO[] currents = revisionToUrls(this._currentRevisionResult);
			foreach(var b in  revisionResult.bundles){
				foreach(var f in b.files){
					for(int i =0; i < f.urls.Length; i++){
						Debug.LogError("###### + " + f.urls[i]);
						// Each entry is replaced in place inside the new revision's own arrays.
						f.urls[i] = this.getUrlLocalInfoFiltered(f.urls[i], currents);
						Debug.LogError("###### + " + f.urls[i]);
						
					}
					
				}
			}
			return revisionResult;
		}
		
		private UrlInfoVO[] revisionToUrls(ResultRevisionVO revisionResult){
			if(revisionResult == null)
				return new UrlInfoVO[0];
			return revisionResult.bundles.SelectMany(b=>b.files.SelectMany(f=>f.urls)).ToArray();
		}

		/// <summary>
		/// Keeps the current entry only when the content is unchanged. A new URL whose id matches a
		/// current entry with the same md5 yields a clone of that current entry. A different md5,
		/// or no match, returns the new URL as given.
		/// </summary>
		protected UrlInfoVO getUrlLocalInfoFiltered(UrlInfoVO novaUrl, UrlInfoVO[] currents){

			UrlInfoVO current = this.filterUrlFromId(currents, novaUrl.id);
			if(current == null)
				return novaUrl;
			if(novaUrl.md5 != current.md5)
				return novaUrl;
			return current.Clone();

		}
		
		public override ReturnDataVO commit(UrlInfoVO urlInfoVO){
			ReturnDataVO rdata = new ReturnDataVO();
			// Without a loaded revision nothing is recorded, and success stays false.
			if(this._currentRevisionResult == null)
				return rdata;
			this.upgradeUrlIntoRevision(urlInfoVO, ref this._currentRevisionResult);
			rdata.success = true;
			return rdata;
		}
		
		private void upgradeUrlIntoRevision(UrlInfoVO urlInfoVO, ref ResultRevisionVO revision){
			// Looks for files with the URL's bundle_file_id. A URL with the same id is replaced by
			// a clone and the search stops; otherwise the given object itself is appended.
			// Appending does not stop the loop, so a file id that occurs under several bundles
			// gets the URL added to each.
			foreach(var b in revision.bundles){
				foreach(var f in b.files){
					if(f.id == urlInfoVO.bundle_file_id){
						for(int i = 0; i < f.urls.Length; i++){
							if(f.urls[i].id == urlInfoVO.id){
								f.urls[i] = urlInfoVO.Clone();
								return;
							}
						}
						List<UrlInfoVO> urls = f.urls.ToList();
						urls.Add(urlInfoVO);
						f.urls = urls.ToArray();
					}
				}
			}
		}
		
		public override ReturnDataVO delete(UrlInfoVO data){
			if(this._currentRevisionResult == null)
				return new ReturnDataVO();
			// Removes every URL with this id from the first file whose id matches, then places
			// that file object into each bundle slot with the same file id.
			FileVO file = this.getFileById(data.bundle_file_id);
			if(file == null)
				return new ReturnDataVO();
			List<UrlInfoVO> urls = new List<UrlInfoVO>();
			foreach(var u in file.urls){
				if(u.id != data.id){
					urls.Add(u);
				}
			}
			file.urls = urls.ToArray();
			foreach(var b in this._currentRevisionResult.bundles){
				for(int i =0; i < b.files.Length; i++){
					if(b.files[i].id == file.id ){
						b.files[i] = file;
					}
				}
			}
			return new ReturnDataVO(){success = true};
		}
		
		private FileVO getFileById(string bundle_file_id){
			return this._currentRevisionResult.bundles.SelectMany(b=>b.files).Where(f=> f.id == bundle_file_id).ToList().DefaultIfEmpty(null).First();
		}
		
		public override ReturnDataVO delete(UrlInfoVO[] objs){
			if(objs == null || objs.Length == 0)
				return new ReturnDataVO();
			foreach(var u in objs){
				this.delete(u);
			}
			// The file is written once after all removals; Save also rebuilds the bundle index.
			this.Save();
			return new ReturnDataVO(){success = true};
		}
		
		public override BundleVO[] getBundles(string appType){
			// Reads the index built by populateIndexedBundles, so the result reflects the last
			// load or Save, not later commits.
			if(this._indexedBundles.ContainsKey(appType))
				return _indexedBundles[appType].ToArray();
			return new BundleVO[0];
		}

		public override ResultRevisionVO getCurrentRevision(){
			return this._currentRevisionResult;
		}
		
		public override MagicTV.vo.ResultRevisionVO getRevisionByRevisionId(string revision_id){
			throw new NotImplementedException();
		}
		
		public override ResultRevisionVO getUncachedRevision(){
			// Throws when no revision is loaded. Fresh objects are built, so the filtering never
			// changes the current revision: only tracking-type files are kept, and within them
			// only URLs with no local_url and a status other than -1.
			ResultRevisionVO current = this.getCurrentRevision();
			ResultRevisionVO revision = new ResultRevisionVO(){
					revision = current.revision, 
					name = current.name, 
					short_description = current.short_description,
					long_description = current.long_description,
					bundles = current.bundles.Select(bx=>{					
					return new BundleVO(){
						id = bx.id, name = bx.name,revision_id = bx.revision_id, context = bx.context,
						files = bx.files.Where(fx=>fx.type == DeviceCacheFileManager.TRACKING_TYPE).Select(fx=>{
							return new FileVO(){
								id = fx.id, bundle_id = fx.bundle_id, type = fx.type,
								urls = fx.urls.Where(ux => string.IsNullOrEmpty(ux.local_url) && ux.status != -1).Select(ux =>{
								return new UrlInfoVO(){
									id = ux.id, bundle_file_id = ux.bundle_file_id, type = ux.type, md5 = ux.md5,
									url = ux.url, size = ux.size, local_url = ux.local_url, status = ux.status
									};
								}).ToArray()
							};
						}).ToArray(),
						metadata = bx.metadata.Select(mx=>{ 
							return new MetadataVO(){
								id = mx.id, key =mx.key, value = mx.value
							};
						}).ToArray(),
						published_at = bx.published_at, expired_at = bx.expired_at
						};
					}).ToArray(),
					metadata = current.metadata.Select(mx=>{ 
						return new MetadataVO(){
							id = mx.id, key =mx.key, value = mx.value
						};
					}).ToArray()
			};
			// Bundles whose files all lost their URLs are dropped. For example, a bundle whose
			// only tracking file is already downloaded does not appear in the result.
			revision.bundles = revision.bundles.Where(b=> b.files.Where(f =>f.urls.Count() > 0).Count() > 0).ToArray();
			return revision;
		}

		public override UrlInfoVO[] getUrlInfoVOToDelete(){
			if(this._urlsToDelete == null || this._urlsToDelete.Count() == 0)
				return new UrlInfoVO[0];
			return this._urlsToDelete.ToArray();
		}
		
		public override UrlInfoVO[] getAllUrlInfoVO(){
			return this.revisionToUrls(_currentRevisionResult);
		}
		
		public override UrlInfoVO[] getCachedUrlInfoVO(){
			// Only a status above 0 counts as cached; 0 and -1 are left out.
			return this.revisionToUrls(_currentRevisionResult).Where(u=> u.status > 0).ToArray();
		}

		protected void SetCurrentRevision(ResultRevisionVO revisionVO){
			
			Debug.LogError("  ~@~~@~~@~~@~~@~  Setando o Revision (procurando o x9) = " + (revisionVO == null ? "VEIO NULL" : "TEM COISA AI") );
			_currentRevisionResult = revisionVO;
		}
		
		public override void Save() {
			// With no revision nothing is written, and an existing file stays as it is.
			if(_currentRevisionResult != null) {
				populateIndexedBundles();
				string pathToFolder = this.getJsonLocalFolder();
				ARMFileManager.CreateFolderRecursivelyForPath(pathToFolder);
				string json = JsonMapper.ToJson(_currentRevisionResult);
				
				// The folder is created first, so the write works on a first save; the old file is
				// removed before the new bytes are written.
				if(File.Exists(getJsonLocalFileUrl()))
				{
					File.Delete(getJsonLocalFileUrl());
				}
				File.WriteAllBytes(getJsonLocalFileUrl(), Encoding.UTF8.GetBytes(json));
			}
		}
	}
}
