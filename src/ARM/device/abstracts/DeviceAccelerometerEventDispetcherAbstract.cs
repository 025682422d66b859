/*
 * Holds private events for shake start and end, move start and end, and per-sample movement, with
 * public add and remove methods and protected raisers that subclasses call. _onMove also compares
 * each later movement vector with the one stored in _lastVector. When their average per-axis
 * change exceeds toleranceChangePercent, it raises the ChangeEventAbstract change event with that
 * value capped at 1.
 */
using SELRODOR.events;
using UnityEngine;
namespace ARM.device.abstracts{
	public abstract class DeviceAccelerometerEventDispetcherAbstract:ChangeEventAbstract{
		public delegate void OnVoidEventHandler();
		public delegate void OnMoveHandler( Vector3 factor );
		
		private event  OnVoidEventHandler onShakeInit;
		
		private event  OnVoidEventHandler onShakeEnd;
		
		private event  OnVoidEventHandler onMoveInit;
		
		private event  OnVoidEventHandler onMoveEnd;
		private event  OnMoveHandler onMove;
		
		protected Vector3 _lastVectorValue;

		/// <summary>
		/// The setter also sets _lastVectorHasValue; within this class, only the first _onMove call
		/// sets it.
		/// </summary>
		protected Vector3 _lastVector{
			set{
				_lastVectorHasValue = true;
				_lastVectorValue = value;
			}
			get{
				return _lastVectorValue;
			}
		}
		protected bool _lastVectorHasValue;

		
		public virtual void addOnMoveListener( OnMoveHandler listener )
		{
			this.onMove += listener;
		}
		
		public virtual void addOnMoveInitListener ( OnVoidEventHandler listener )
		{
			this.onMoveInit += listener;
		}
		
		public virtual void addOnMoveEndListener( OnVoidEventHandler listener )
		{
			this.onMoveEnd += listener;
		}
		
		public virtual void addOnShakeInitListener ( OnVoidEventHandler listener )
		{
			this.onShakeInit += listener;
		}
		
		public virtual void addOnShakeEndListener( OnVoidEventHandler listener )
		{
			this.onShakeEnd += listener;
		}
		
		
		public virtual void removeOnMoveListener( OnMoveHandler listener )
		{
			this.onMove -= listener;
		}
		
		public virtual void removeOnMoveInitListener ( OnVoidEventHandler listener )
		{
			this.onMoveInit -= listener;
		}
		
		public virtual void removeOnMoveEndListener( OnVoidEventHandler listener )
		{
			this.onMoveEnd -= listener;
		}
		
		public virtual void removeOnShakeInitListener ( OnVoidEventHandler listener )
		{
			this.onShakeInit -= listener;
		}
		
		public virtual void removeOnShakeEndListener( OnVoidEventHandler listener )
		{
			this.onShakeEnd -= listener;
		}
		
		
		protected void _onShakeInit()
		{
			if( this.onShakeInit != null )
				this.onShakeInit();
		}
		
		
		protected void _onShakeEnd()
		{
			if( this.onShakeEnd != null )
				this.onShakeEnd();
		}
		
		protected void _onMoveInit()
		{
			if( this.onMoveInit != null )
				this.onMoveInit();
		}
		
		
		protected void _onMoveEnd()
		{
			if( this.onMoveEnd != null )
				this.onMoveEnd();
		}
		
		
		protected void _onMove( Vector3 factor )
		{
			if( this.onMove != null )
				this.onMove( factor );

			// The first vector is only stored; nothing is compared or raised for it.
			if( !_lastVectorHasValue ){
				_lastVector = factor;
				return;
			}
			float percentChange = 0;
			// Each axis difference is halved and the three are averaged; factor (0.4, 0, 0)
			// against (0, 0, 0) gives 0.2 / 3, about 0.067.
			percentChange += Mathf.Abs( factor.x-_lastVector.x )/2f;
			percentChange += Mathf.Abs( factor.y-_lastVector.y )/2f;
			percentChange += Mathf.Abs( factor.z-_lastVector.z )/2f;

			percentChange /= 3f;
			DebugPercentChange = percentChange;
			// With toleranceChangePercent at 0, any nonzero change is raised. The value is capped
			// only after the tolerance check.
			if( percentChange > 0 && percentChange > toleranceChangePercent )
			{
				percentChange = percentChange > 1f ? 1f: percentChange;
				this.RaiseChageEvent( percentChange );
			}
		}

		/// <summary>
		/// Defaults to 0 and is set through the subclass's configuration.
		/// </summary>
		public float toleranceChangePercent;

		public float DebugPercentChange;
	}
}
