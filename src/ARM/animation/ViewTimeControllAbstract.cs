/*
 * Tracks a view's readiness and playing state. Subclasses call RaiseOnReady to set the ready flag
 * and call the handlers added through AddOnReady, and call _onFinished to notify the public
 * onFinished delegate. Play, Stop and Pause only set or clear the playing flag.
 */
using ARM.abstracts;
using UnityEngine;

namespace ARM.animation
{
	public abstract class ViewTimeControllAbstract:AViewAbstract, GenericTimeControllInterface{

		public delegate void OnFinishedEvent();
		public OnFinishedEvent onFinished;
		public delegate void OnReadyEventHandler();
		private OnReadyEventHandler _onReady;
		
		public void AddOnReady( OnReadyEventHandler action )
		{
			ARMDebug.LogWarning( "[ 1 ] ViewTimeControll . AddOnReady "+action );
			_onReady += action;
		}
		
		protected  bool _isReady;
		
		protected void RaiseOnReady()
		{
			// The flag is set before handlers run, so a handler that reads isReady sees true;
			// handlers added after this call are not called for this readiness.
			_isReady = true;

			Debug.LogWarning( "[ 0 ] ViewTimeControll . raise onReady "+_onReady );

			if (_onReady != null) {
				_onReady ();
			}
		}
		
		public bool isReady {
			get { return _isReady; }
		}
		 
		
		#region implemented interface
		
		public bool isPlaying(){
			return _isPlaying;
		}
		public virtual void Play(){
			_isPlaying = true;
		}
		public virtual void Stop(){
			_isPlaying = false;
		}
		public virtual void Pause(){
			_isPlaying = false;
		}
		#endregion
		
		
		protected bool _isPlaying;
		
		protected void _onFinished(){
			if( onFinished != null ){        
				onFinished();
			}
		}
		
	}
}
