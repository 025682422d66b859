namespace ARM.interfaces{
	/// <summary>
	/// Complete, error and progress events of a task; TVO is what complete and error carry.
	/// </summary>
	public interface ARMProgressInterface<TVO, TCompleteHandler, TProgressHandler> {

		void RaiseComplete( TVO vo );
		void AddCompleteEventhandler( TCompleteHandler eventHandler );
		void RemoveCompleteEventhandler( TCompleteHandler eventHandler );
		bool isComplete();

		void RaiseError( TVO vo );
		void AddErrorEventhandler( TCompleteHandler eventHandler );
		void RemoveErrorEventhandler( TCompleteHandler eventHandler );

		float GetCurrentProgress();
		float GetCurrentProgressWithWeight();
		void RaiseProgress( float progress );
		void AddProgressEventhandler( TProgressHandler eventHandler );
		void RemoveProgressEventhandler( TProgressHandler eventHandler );
	}
}
