/*
 * Keeps a single revision in memory in place of a file store. commit(ResultRevisionVO) stores it,
 * and getCurrentRevision and getBundles read it back. getUncachedRevision returns it only while
 * the first bundle's local file is absent. Nothing is written to disk: URL and key-value commits
 * report success without storing anything, the lookups and deletes return null, and the indexing
 * and listing calls throw NotImplementedException.
 */
using System;
using MagicTV.abstracts;
using MagicTV.vo;
using MagicTV.utils;
using UnityEngine;

using System.Linq;
using ARM.utils.io;
using MagicTV.globals;

public class FakeDeviceFileInfo: MagicTV.abstracts.device.DeviceFileInfoAbstract {
	private ResultRevisionVO _ResultRevisionVO;

	public override void populateIndexedBundles(){
		throw new NotImplementedException();
	}

	public override UrlInfoVO[] getAllUrlInfoVO(){
		throw new NotImplementedException();
	}
	
	public override UrlInfoVO[] getCachedUrlInfoVO(){
		throw new NotImplementedException();
	}

	public override void prepare(){
		MagicTV.globals.AppRoot.deviceFileInfo = this;
		this.RaiseComponentIsReady();
	}

	public override MagicTV.vo.ResultRevisionVO getRevisionByRevisionId(string revision_id){
		return null;
	}

	public override UrlInfoVO[] getUrlInfoVOToDelete(){
		return null;
	}

	public override ReturnDataVO delete(UrlInfoVO obj){
		return null;
	}
	public override ReturnDataVO delete(UrlInfoVO[] objs){
		return null;
	}

	public override ResultRevisionVO getCurrentRevision(){
		return this._ResultRevisionVO;
	}

	public override ReturnDataVO commit(ResultRevisionVO revisionResult){
		this._ResultRevisionVO = revisionResult;
		return new ReturnDataVO(){success = true};
	}

	public override ReturnDataVO commit(UrlInfoVO urlInfo){
		return new ReturnDataVO(){success = true};
	}
	
	/// <summary>
	/// Not an override; it reports success and keeps nothing.
	/// </summary>
	public  ReturnDataVO commit(KeyValueVO obj){
		return new ReturnDataVO(){success = true};
	}
	
	/// <summary>
	/// Throws when no revision has been committed yet, because _ResultRevisionVO is still null;
	/// otherwise it keeps bundles whose context equals appContext exactly.
	/// </summary>
	public override BundleVO[] getBundles(string appContext){
		return this._ResultRevisionVO.bundles.Where(bx => bx.context == appContext).ToArray();
	}
	
	public override ResultRevisionVO getUncachedRevision(){
		// Only the first bundle is checked. If its local bundle file exists, the whole revision
		// counts as cached and null is returned. Otherwise the stored revision is returned, which
		// may be null, including when there are no bundles.
		if(this._ResultRevisionVO != null && 
				this._ResultRevisionVO.bundles != null && this._ResultRevisionVO.bundles.Length > 0 &&
					ARMFileManager.Exists(BundleHelper.GetBundleLocalPath(
							this._ResultRevisionVO.bundles[0].context, this._ResultRevisionVO.bundles[0].id))){
			return null;
		}
		return this._ResultRevisionVO;
	}
	
	public void setImagesSplash(string[] imagesUrl){
	}
	
	public string getImageSplash(){
		return string.Empty;
	}
	
	/// <summary>
	/// Does nothing, since no state leaves memory.
	/// </summary>
	public override void Save(){}
}
