using ARM.animation;

namespace ARM.abstracts{
	/// <summary>
	/// A startable component that reports progress (0 to 1) and completion, as ARMRequestEvents does
	/// for a request. weight is its share when several are summed: GetCurrentProgressWithWeight()
	/// gives progress × weight.
	/// </summary>
	public abstract class ProgressEventsAbstract : GenericStartableComponentControllAbstract {

		public float weight = 1;

		protected bool _isComplete;
		protected float _currentProgress;

		private OnEvent onComplete;
		private OnProgressEventHandler onProgress;

		#region Complete

		/// <summary>
		/// Marked complete before notifying, so handlers calling isComplete see true.
		/// </summary>
		public void RaiseComplete(){
			_isComplete = true;
			if( onComplete != null ){
				onComplete();
			}
		}

		/// <summary>
		/// Brings the progress to its total (1) and marks the task complete; the complete handlers
		/// are left to RaiseComplete, so a caller that ends with RaiseComplete notifies them once.
		/// </summary>
		public void RaiseCompleteAndTotalProgress(){
			_isComplete = true;
			RaiseProgress( 1f );
		}

		public void AddCompleteEventhandler( OnEvent eventHandler ){
			onComplete += eventHandler;
		}

		public void RemoveCompleteEventhandler( OnEvent eventHandler ){
			onComplete -= eventHandler;
		}

		public bool isComplete(){
			return _isComplete;
		}

		#endregion

		#region Progress

		public float GetCurrentProgress(){
			return _currentProgress;
		}

		public float GetCurrentProgressWithWeight(){
			return _currentProgress * weight;
		}

		public void RaiseProgress( float progress ){
			_currentProgress = progress;
			if( onProgress != null ){
				onProgress( progress );
			}
		}

		public void AddProgressEventhandler( OnProgressEventHandler eventHandler ){
			onProgress += eventHandler;
		}

		public void RemoveProgressEventhandler( OnProgressEventHandler eventHandler ){
			onProgress -= eventHandler;
		}

		#endregion
	}
}
