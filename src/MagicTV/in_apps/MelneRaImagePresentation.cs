/*
 * Shows a single image on a plane for a presentation bundle. SetBundleVO records the image file's
 * URL info and reads the "cache" and "externalUrl" metadata. prepare hides the object and starts
 * one download. onFileComplete puts the result into a texture on _plane and raises ready, after
 * which DoRun shows the object. An inspector flag checked in Update can reload the image from
 * externalUrl at run time.
 */
using UnityEngine;
using MagicTV.vo;
using MagicTV.abstracts;
using ARM.utils.request;
using SELRODOR.display;
using MagicTV.utils;

namespace MagicTV.in_apps
{
	public class MelneRaImagePresentation : MelneRaAbstract
	{
		public const string IMAGE_TYPE = "image";
		private bool _doPrepareAlreadyCalled;
		private UrlInfoVO _urlInfoVO;
		public bool resetOnStop;



		#region debug
		private bool _componentIsReady;
		private bool _useCache;
		public string externalUrl;
		// muito util pq teremos a possibilidade de atualizar a referencia para imagem em run time dando a chance de usar várias imagens sem criar várias recognition images
		
		public bool _debugLoadNow;
		public GameObject _plane;
		
		#endregion
		
		public MelneRaImagePresentation ()
		{
		}
		
		
		public override void DoRun ()
		{
			if (!_isComponentReady) {
				AddCompoentIsReadyEventHandler (new OnEvent (Run));
				prepare ();
				return;
			}
	
			SimpleView.Show (gameObject);
		}
		

		public override void SetBundleVO (BundleVO bundle)
		{
			_vo = bundle;

			foreach (FileVO file in _vo.files) {
				if (file.type == IMAGE_TYPE) {
					_urlInfoVO = BundleHelper.getSingleURLInfo (file);
				}
			}
		
			applyConfig (_vo);
			transformFromVO (_vo);
		}

		
		private void applyConfig (BundleVO bundle)
		{
			string strUseCache;
			strUseCache = BundleHelper.GetMetadataSingleValueByKey ("cache", bundle.metadata);
			// A missing key leaves _useCache false. An unparsable value also leaves it false,
			// because TryParse writes false on failure.
			if (strUseCache != null)
			    bool.TryParse(strUseCache,out _useCache);
		
			externalUrl = BundleHelper.GetMetadataSingleValueByKey ("externalUrl", bundle.metadata);
			
		}


		public override void prepare ()
		{
			// Hiding happens on every call, before the guard, so repeated calls keep the object
			// hidden until DoRun shows it.
			SimpleView.Hide(gameObject);

			
			if (_doPrepareAlreadyCalled) {
				return;
			}
			
			Debug.LogError("prepare");
			
			_doPrepareAlreadyCalled = true;
			prepareFile ();
			
		}
		
		
		private ARMSingleRequest _fileRequest;
		
		private void prepareFile ()
		{
			string imagePath = externalUrl;

			// externalUrl takes precedence. The bundle's file url is used only when no externalUrl
			// metadata was found.
			if (_urlInfoVO != null && externalUrl == null)
				imagePath = _urlInfoVO.url;

			// Every "{#pin}" is replaced with the device pin. For example, "img_{#pin}.jpg" with
			// pin 1234 becomes "img_1234.jpg".
			imagePath = imagePath.Replace("{#pin}",DeviceInfo.Instance.getPin());
		
			Debug.LogError("imagePath : " + imagePath);
			ARMRequestVO fileVO = new ARMRequestVO (imagePath);
			_fileRequest = ARMSingleRequest.GetNewInstance (fileVO);
			
		
		
			_fileRequest.Events.AddCompleteEventhandler (this.onFileComplete);
			_fileRequest.Load ();
		}


		Texture2D tex;
		private void Update () {
			
			if (_debugLoadNow) {
				_debugLoadNow = false;
				ARMRequestVO imageVO = new ARMRequestVO (externalUrl);
				// Only this inspector-triggered load applies the "cache" metadata.
				imageVO.UseUnityCache = _useCache;
				
				_fileRequest = ARMSingleRequest.GetNewInstance (imageVO);
				_fileRequest.Events.AddCompleteEventhandler (this.onFileComplete);
				_fileRequest.Load ();
			}
			
			
			
		}



		private void onFileComplete (ARMRequestVO vo)
		{
			// The placeholder 2x2 texture is assigned to the plane's material first.
			// LoadImageIntoTexture then resizes and fills that same object, so the material shows
			// the image without being reassigned.
			tex = new Texture2D (2, 2, TextureFormat.DXT1, false);
			_plane.gameObject.GetComponent<Renderer>().material.mainTexture = tex;
			
			vo.Request.LoadImageIntoTexture (tex);

			RaiseComponentIsReady();
		
		}

		
		public override void DoStop ()
		{
			// With resetOnStop set, stopping leaves the image visible.
			if (resetOnStop) {
				return;
			}

			SimpleView.Hide(gameObject);
		}

		
		public override void Dispose ()
		{
			DestroyImmediate (gameObject);
		}
		
		public override string GetMelneRaName ()
		{
			return "MelneRaImagePresentation";
	
		}
		
	}
}
