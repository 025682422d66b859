/*
 * Reacts to AR target events. On a newly found target it raises track-in, remembers the target and
 * plays its content through the manager. On loss it raises track-out, clears the caption and stops
 * that content. prepare waits until the manager, GUI loader and opening component are all ready,
 * then subscribes to AR toggles and stop-presentation requests. Static fields expose tracking
 * state and the start time to other code.
 */
using UnityEngine;
using System;
using ARM.animation;
using ARM.components;
using MagicTV.globals;
using MagicTV.abstracts;
using MagicTV.globals.events;
using MagicTV.in_apps;
using MagicTV.processes.presentation;
using MagicTV.utils;


namespace MagicTV.processes
{
	public class PresentationController : GenericStartableComponentControllAbstract
	{
		public new static bool tracking = false;
		public static bool checkTracking;

		public bool lockRun = false;
		public static long startTime = 0;
		public static long lastTotal=0;

		public static long getTotalTime()
		{
			// Ticks are 100 ns units, so dividing by 1000 gives 100 µs units: one elapsed second
			// is 10,000,000 ticks, which returns 10,000.
			long total=(System.DateTime.Now.Ticks-startTime)/1000;

			lastTotal=total;
			return total;
		}

		public bool debugNow=false;
		public string _lastTrackName=null;
		public static PresentationController Instance;

		public GenericStartableComponentControllAbstract openProcessComponent;
		public GUILoaderAbstract guiLoader;
		public MagicTV.in_apps.MelneRaManager melneRaManager;

		protected GroupComponentsManager groupComponent;
		
		
		void Start()
		{
			Instance=this;
		}


		public void OnTrackingFound(string trackingName)
		{

			tracking=true;
			AppRootEvents.GetInstance().GetAR().RaiseTrackIn(trackingName);
			
			// Track-in is raised even when tracking is disabled; only the content handling below
			// is skipped.
			if(!AppRoot.canTrack)
				return;

			// A repeat report of the target already playing returns without restarting its
			// content.
			if(_lastTrackName==trackingName)
			{
				Debug.LogError("ON TRACKING FOUND =  ");
				return;

			}

			startTime=System.DateTime.Now.Ticks;
			
			lockRun = false;


			// This runs only when switching from another target: the close button and caption are
			// reset before the new content starts.
			if(!string.IsNullOrEmpty(_lastTrackName)){
				AppRootEvents.GetInstance().GetScreen().RaiseHideCloseButton();
				ScreenEvents.GetInstance().ResetCaption();
			}

			_lastTrackName = trackingName;

			melneRaManager.Play(trackingName);

			checkTracking=true;
		}

		public void OnTrackingLost(string trackingName)
		{

			tracking=false;

			AppRootEvents.GetInstance().GetAR().RaiseTrackOut(trackingName);

			Debug.Log(" On TrackingLost ");


			// With lockRun set, track-out has already been raised, but the content keeps playing
			// and the remembered name stays.
			if(lockRun == true){
			return;
			}


			ScreenEvents.GetInstance().SetCaption(string.Empty);
		
			// The name is cleared only if the lost target is the current one, so losing some other
			// target keeps the active name.
			if(_lastTrackName == trackingName)
				_lastTrackName = null;

			checkTracking=false;

			melneRaManager.Stop(trackingName);


		}
		public override void prepare()
		{
			if(groupComponent==null)
			{
				groupComponent=new GroupComponentsManager();
				groupComponent.SetComponents(
					melneRaManager,
					guiLoader,
					openProcessComponent

				);
			}
			
			// Once the group is ready, prepare is called again through the ready handler; the null
			// check above keeps that second call from rebuilding the group.
			if(!groupComponent.isComponentIsReady())
			{
				groupComponent.AddCompoentIsReadyEventHandler(this.prepare);
				groupComponent.prepare();
				return;
			}
			
			AREvents.GetInstance().AddChangeARToggleHandler(ARChanged);
		
            AppRootEvents.GetInstance().onRaiseStopPresentation += new AppRootEvents.OnVoidEventHandler(StopLastPresentation);
			
			RaiseComponentIsReady();
		}
		
		private void ARChanged(bool b)
		{


			MelneRa.MelneRaActorAbstract.centerExit=false;
			Reset();
		}
		
		private void Reset()
		{
			// Emptying the name lets the next OnTrackingFound for the same target play again.
			_lastTrackName=string.Empty;
		}
		
		public override void Play()
		{
		    base.Play();
			step1();


		}
		
		private void step1()
		{
			// Once opening has finished, Play does nothing more here.
			if(!openProcessComponent.isFinished())
			{
				openProcessComponent.Play();
				return;
			}
		}


		
		
		public void StopLastPresentation(){//chamado pelo AppRootEvents.
			

			// Nothing is playing when no name is remembered.
			if(_lastTrackName == string.Empty || _lastTrackName == null){
				return;
			}

			checkTracking=false;
			tracking=false;
			ScreenEvents.GetInstance().ResetCaption();
			lockRun = false;

			// lockRun is cleared first so OnTrackingLost goes through to stopping the content.
			OnTrackingLost(_lastTrackName);
		}
		public override void Stop()
		{
			tracking=false;
			base.Stop();
		}
		
		public override void Pause()
		{
			
			base.Pause();
			
			
		}
		
		
	}
}//NAMESPACE
