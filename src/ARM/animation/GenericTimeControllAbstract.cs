/*
 * Keeps a playing flag that Play sets and Stop and Pause clear, and exposes public onStart and
 * onFinished delegates that subclasses fire through _onStart and _onFinished.
 */
using UnityEngine;
namespace ARM.animation{
	public class GenericTimeControllAbstract : MonoBehaviour, GenericTimeControllInterface
	{
		#region implemented interface

		public OnEvent onFinished;
		public OnEvent onStart;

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
		
		/// <summary>
		/// Leaves _isPlaying unchanged, so a subclass that finishes must clear it itself.
		/// </summary>
		protected void _onFinished(){
			if( onFinished != null ){				
				onFinished();
			}
		}		
		protected void _onStart(){
			if (onStart != null) {				
				onStart ();
			}
		}

	}
}
