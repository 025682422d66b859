/*
 * Holds one request's completion, error and progress callbacks and keeps its latest state for
 * polling. The download code calls the Raise methods, and listeners subscribe through the
 * Add/Remove pairs.
 */
using UnityEngine;

namespace ARM.utils.request
{
	public class ARMRequestEvents 
		: ARM.interfaces.ARMProgressInterface<ARMRequestVO,OnRequestEventHandler, OnProgressEventHandler>{



		
		#region OnReceivedEvent

		private OnRequestEventHandler onRequestComplete;
		public void RaiseComplete(ARMRequestVO vo)
		{

			// The flag is set before handlers run, so a handler calling isComplete already sees
			// true.
			_isComplete = true;
			if(onRequestComplete != null)
				onRequestComplete(vo);

		}

		public void AddCompleteEventhandler(OnRequestEventHandler eventHandler)
		{
			// Adding the same handler twice makes it run twice per raise; each removal takes off
			// one occurrence.
			onRequestComplete += eventHandler;
		}

		public void RemoveCompleteEventhandler(OnRequestEventHandler eventHandler)
		{
			onRequestComplete -= eventHandler;
		}
				
		public bool isComplete(){
			return _isComplete;
		}
		
		#endregion
		
		#region OnErrorEvent
		
		private OnRequestEventHandler onRequestFail;
		/// <summary>
		/// Unlike RaiseComplete, this leaves _isComplete false.
		/// </summary>
		public void RaiseError(ARMRequestVO vo)
		{	
			if(onRequestFail != null)
				onRequestFail(vo);
		}
		
		public void AddErrorEventhandler(OnRequestEventHandler eventHandler)
		{
		
			onRequestFail += eventHandler;
		}
		
		public void RemoveErrorEventhandler(OnRequestEventHandler eventHandler)
		{
			onRequestFail -= eventHandler;
		}

		#endregion
		
		#region OnProgressEvent

		/// <summary>
		/// The default of 1 leaves progress unscaled; with weight 0.9 and progress 0.5,
		/// GetCurrentProgressWithWeight returns 0.45.
		/// </summary>
		public float weight = 1;

		protected bool _isComplete;
		protected float _currentProgress;

		private OnProgressEventHandler onProgress;

		public float GetCurrentProgress(){
			return _currentProgress;
		}

		public float GetCurrentProgressWithWeight(){

			return _currentProgress * weight;
		}

		public void RaiseProgress(float progress)
		{
			// Stored before handlers run, so GetCurrentProgress inside a handler returns the new
			// value.
			_currentProgress = progress;
			if(onProgress != null)
				onProgress(progress);
			
		}
		
		public void AddProgressEventhandler(OnProgressEventHandler eventHandler)
		{
			
			onProgress += eventHandler;
		}
		
		public void RemoveProgressEventhandler(OnProgressEventHandler eventHandler)
		{
			onProgress -= eventHandler;
		}

		#endregion

	}
}
