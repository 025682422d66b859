/*
 * Locks the camera to a configured position and rotation through a FixedPositionAngleFilter, and
 * switches the lock as AR tracking is gained and lost. Start subscribes to the dispatcher's
 * fixed-camera and detached-from-tracking events, the stop-presentation event and the AR track-in
 * and track-out events. turnOn picks the mode from a "lock|smooth" string and shows the close
 * button. configByString sets the pose to lock to. CloseLockedPresentation releases the
 * presentation controller and resets. The track handlers read _alwaysLock and _smoothMode, which
 * turnOn sets.
 */
using System.Collections.Generic;
using Vuforia;
using UnityEngine;
using MagicTV.globals.events;
using MagicTV.vo;
using MelneRa.SimpleEvents;
using MagicTV.processes;   
using ARM.transform.filters;

namespace MelneRa.SimpleEvents
{		
	public class FixedCameraBehavior : ConfigurableListenerEventAbstract 
	{	
		// ##########--------->>>>>>>>>>>  SINGLETON GARANTE DA INSTANCIA +++++=========>>>>>>>>>>>>
		private static FixedCameraBehavior _instance;
		/// <summary>
		/// GetInstance returns the instance whose constructor ran last.
		/// </summary>
		public FixedCameraBehavior(){_instance = this;}
		public static FixedCameraBehavior GetInstance()
		{
			return _instance;
		} // ##########<<-------------
		
		
		public FixedPositionAngleFilter fixedFilter;
		//========================================
		// Ref camera fixed positions
		//========================================
		public Vector3 cameraFixedPosition = Vector3.zero;
		public Vector3 cameraFixedRotation = Vector3.zero;		
		public ARM.transform.filters.SmoothPlugin pluginSmoothOfSwing;
		public PresentationController _presentationController;
		
		//==========================
		// Internos ++++++++++++++++
		//==========================
		protected bool _isCameraFixed      = true;
		protected Vector3 _inicialCameraFixedPosition;
		protected Vector3 _inicialCameraFixedRotation;
		/// <summary>
		/// Setting the property also sets the filter's active flag; turnOn and Reset write the
		/// field directly and skip that step.
		/// </summary>
		public bool isCameraFixed { set { _isCameraFixed = value; if(fixedFilter!=null) fixedFilter._active = _isCameraFixed; } get { return _isCameraFixed; }  }		
		protected bool _smoothModeFirstTime;
		
		protected bool _alwaysLock;
		
		void Start ()   
		{
		
			MelneRaEventDispatcher.GetInstance().AddEventListener(MelneRaEventDispatcher.EventNames.FIXED_CAMERA, configByString) ;		
			MelneRaEventDispatcher.GetInstance().AddToResetList(Reset);
			
			// Copies the pose set in the inspector so Reset can restore it after configs overwrite
			// it.
			_inicialCameraFixedPosition = cloneVector3(cameraFixedPosition);
			_inicialCameraFixedRotation = cloneVector3(cameraFixedRotation);
			
			AppRootEvents.GetInstance().onRaiseStopPresentation += CloseLockedPresentation;
			MelneRaEventDispatcher.GetInstance().AddEventListener(MelneRaEventDispatcher.EventNames.DETACHED_FROM_TRACKING, turnOn) ;
			MelneRaEventDispatcher.GetInstance().AddToResetList(Reset);
			
			AppRootEvents.GetInstance().GetAR().onTrackIn +=onToggleArOn;
			AppRootEvents.GetInstance().GetAR().onTrackOut +=onToggleArOut;
				
		}
		
		protected bool _smoothMode;
		
		protected Vector3 cloneVector3(Vector3 vec)
		{
				return new Vector3(vec.x,vec.y,vec.z);
		}
		
		/// <summary>
		/// On track-in, smoothing is turned back on if turnOn enabled it. Unless always-locked mode
		/// is on, the fixed filter is then released so tracking drives the camera.
		/// </summary>
		private void onToggleArOn(string s){
			
			if(_smoothMode)
			{
				changeSmoothMode(_smoothMode);
			}
			
			if(_alwaysLock)
			{
				return;
			}
			
			if(fixedFilter!=null){
				fixedFilter._active = false;
				fixedFilter.byPass = true;	
			}
		}
		
		
		/// <summary>
		/// On track-out the lock engages, unless always-locked mode is on, in which case the filter
		/// keeps the state turnOn gave it.
		/// </summary>
		private void onToggleArOut(string s){
			
			if(_alwaysLock)
			{
				return;
			}
			
			if(fixedFilter!=null){		
				fixedFilter._active = true;
				fixedFilter.byPass = false;		
			}
		}
		
		/// <summary>
		/// Field one set to "awaysLocked" locks the filter at once and makes the track events leave
		/// it alone. Field two set to "smooth" enables smoothing at the next track-in.
		/// "awaysLocked|smooth" sets both flags; "x" sets neither.
		/// </summary>
		public void turnOn(string mode)
		{
		
		if (mode == string.Empty || mode == null)
		{
			return;
		}
		
		
		List<string> parse = PipeToList.Parse(mode);
		
		_isCameraFixed = true;
		
		if(_presentationController!=null)
		{
			_presentationController.lockRun = true;
		}
		
		// Both flags are cleared before the fields are read, so each call replaces the previous
		// mode rather than adding to it.
		_alwaysLock = false;
		if(parse.Count > 0 && parse[0]=="awaysLocked")
		{
			_alwaysLock = true;
			
			fixedFilter.byPass = false;
			fixedFilter._active = true;
		}
		
		
		_smoothMode = false;
		
		if(parse.Count > 1 && parse[1] == "smooth")
		{
			_smoothMode = true;
		}
		
		AppRootEvents.GetInstance().GetScreen().RaiseShowCloseButton();	
		}
		
		/// <summary>
		/// true turns the smoothing plugin on and its bypass off, and false does the opposite.
		/// Nothing happens if no plugin is assigned.
		/// </summary>
		private void changeSmoothMode(bool b)
		{
				
				if(pluginSmoothOfSwing!=null)
				{
					pluginSmoothOfSwing._active = b;
					pluginSmoothOfSwing.byPass = !b;
				}		
		}
		
		
		
		/// <summary>
		/// Reads up to two vectors, position first and rotation second; a missing vector keeps its
		/// current value. The filter is updated even for an empty or null config, which re-applies
		/// the stored pose.
		/// </summary>
		public override void configByString(string config) 
		{
			if (config != string.Empty && config != null) 
			{					
				Vector3[] parse = PipeToArrayOfVector3.Parse(config);

				if (parse.Length > 0) 
				{
					cameraFixedPosition = parse[0];
				}
				

				if (parse.Length > 1) 
				{
					cameraFixedRotation = parse[1];
				}				
				
			}
			
			fixedFilter.positionToLock = cameraFixedPosition;
			fixedFilter.rotationToLock = cameraFixedRotation;
			fixedFilter._active = _isCameraFixed;
		}    
		
		/// <summary>
		/// Handles the stop-presentation event: it releases the run lock that turnOn set on the
		/// controller, then resets.
		/// </summary>
		public void CloseLockedPresentation()
		{			
			if(_presentationController!=null)
			{
				_presentationController.lockRun = false;		
			}
			
			Reset();
		}
		
		/// <summary>
		/// Deactivates the filter but leaves _isCameraFixed true, so the next configByString
		/// activates it again. _alwaysLock is not cleared, and the restored pose reaches the filter
		/// only on the next configByString.
		/// </summary>
		public override void Reset ()
		{
			fixedFilter._active = false;
			_isCameraFixed      = true;
			
			cameraFixedPosition = cloneVector3(_inicialCameraFixedPosition);
			cameraFixedRotation = cloneVector3(_inicialCameraFixedRotation);
			
			changeSmoothMode(false);
			_smoothMode = false;
			
		}
	
	}
}
