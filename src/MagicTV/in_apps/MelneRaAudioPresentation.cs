/*
 * Plays one audio clip for a presentation bundle. SetBundleVO picks the bundle's audio file and
 * configures an AudioSource. When DoRun finds the component not yet ready, it calls prepare, which
 * loads the file from persistent storage. onAudioComplete then assigns the clip and raises ready
 * so the queued Run can go ahead. Playback, visibility and custom actions all act on the single
 * AudioSource, which is created on demand.
 */
using UnityEngine;
using MagicTV.vo;
using MagicTV.utils;
using ARM.utils.request;

namespace MagicTV.in_apps
{
	public class MelneRaAudioPresentation : MelneRa.MelneRaActorAbstract
	{
		public const string AUDIO_TYPE = "audio.wav";
		private ARMSingleRequest _audioRequest;
		private AudioSource _audioSource;
		private bool _audioComponentIsReady;
		private UrlInfoVO _audioUrlInfoVO;
		private bool _doPrepareAlreadyCalled;



		//DEBUO
		public string debugAudioUrl;
		public float DebugTimeAudio;
		public float DebugCurrentTimeAudio;



		public MelneRaAudioPresentation ()
		{
		}


		private void Start ()
		{
		
			startAudioSourceComponent ();
		}

		public override void DoRun ()
		{
			// Not ready yet: Run is registered as the ready handler before prepare starts loading,
			// so the run resumes once onAudioComplete raises ready.
			if (!_isComponentReady) {
				AddCompoentIsReadyEventHandler (new OnEvent (Run));
				prepare ();
				return;
			}

			if (_audioSource == null) {
				return;
			}

			ActorRun ();
		}

	
		/// <summary>
		/// Creates the AudioSource at most once. It is called from Start, SetBundleVO and
		/// onAudioComplete because the manager calls SetBundleVO right after Instantiate, before
		/// Unity calls Start. playOnAwake is off so nothing sounds until Play.
		/// </summary>
		private void startAudioSourceComponent ()
		{
			if (_audioSource == null) {
				_audioSource = gameObject.AddComponent<AudioSource> ();
				_audioSource.playOnAwake = false;
			}
		}

		public override void SetBundleVO (BundleVO bundle)
		{
			_vo = bundle;

			base.SetBundleVO (bundle);


			// When several files have type "audio.wav", the last one found wins.
			foreach (FileVO file in _vo.files) {
				if (file.type == AUDIO_TYPE) {
					_audioUrlInfoVO = BundleHelper.getSingleURLInfo (file);
			
						debugAudioUrl = _audioUrlInfoVO.local_url;

				}
			}
			applyActorConfig (_vo);
			
			startAudioSourceComponent ();

			// Reads _loop only after applyActorConfig has processed the bundle.
			_audioSource.loop = _loop;
			
		}

		public override void prepare ()
		{
			if (_doPrepareAlreadyCalled) {
				return;
			}

			// The flag is set before the URL check, so only the first call can ever start a load.
			_doPrepareAlreadyCalled = true;
			

			if (_audioUrlInfoVO == null)
				return;

			prepareAudio ();
		}

		private void prepareAudio ()
		{
			if (_audioUrlInfoVO == null) {
				_audioComponentIsReady = true;
				return;
			}
			
			ARMRequestVO audioVO = new ARMRequestVO ("file://" + BundleHelper.GetPersistentPath (_audioUrlInfoVO.local_url));
			_audioRequest = ARMSingleRequest.GetNewInstance (audioVO);
			_audioRequest.Events.AddCompleteEventhandler (this.onAudioComplete);
			_audioRequest.Load ();
		}
	

		private void Update ()
		{
			
			if (_isComponentReady) {
				DebugTimeAudio = _audioSource.time;
				DebugCurrentTimeAudio = _audioSource.clip.length;
			}
		}

		private void onAudioComplete (ARMRequestVO vo)
		{
			startAudioSourceComponent ();
			_audioSource.clip = vo.Request.GetAudioClip (false);
			RaiseComponentIsReady ();
		
		}

		public override void DoStop ()
		{
			if (_audioSource == null) {
				return;
			}

			ActorStop ();
		}

		public override void Dispose ()
		{
			DestroyImmediate (gameObject);
		}

		public override string  GetMelneRaName ()
		{
			return "MelneRaAudioPresentation";
		}

		public override void Play ()
		{
			_audioSource.Play ();
		}
	
		public override void Pause ()
		{
			_audioSource.Pause ();
		}
		
		public override void RewindAndPause ()
		{
			// AudioSource.Stop also resets playback to the start, which is why RewindAndPlay
			// restarts from the beginning.
			_audioSource.Stop ();
		}

		public override void RewindAndPlay ()
		{
			RewindAndPause ();
			Play ();
		}
		
		public override void Hide ()
		{
			// Hide mutes instead of stopping, so a playing clip keeps its position and Show makes
			// it audible again where it is.
			_audioSource.volume = 0;
		}
		
		public override void Show ()
		{
			_audioSource.volume = 1;
		}
		
		/// <summary>
		/// "PlayOneShot" plays at volume 1. "PlayOneShot|0.5" plays at the volume after the bar,
		/// parsed with float.Parse (a point as decimal separator), so a value that is not a number
		/// throws.
		/// </summary>
		public override void CustomAction (string action)
		{
			
			Debug.Log ("CustomAction(string action)" + action);
			
			if(action == "PlayOneShot")
			{
				_audioSource.PlayOneShot(_audioSource.clip,1);
				return;
				
			}
			// "PlayOneShot|0.5" splits into ["PlayOneShot","0.5"]. An action such as "Stop|1"
			// matches neither branch and does nothing.
			string [] DataForAction = action.Split('|');
		    if (DataForAction[0] == "PlayOneShot") {
	
				
				_audioSource.PlayOneShot(_audioSource.clip,float.Parse(DataForAction[1], System.Globalization.CultureInfo.InvariantCulture));
				return;
			}
			
		}






	}
}
