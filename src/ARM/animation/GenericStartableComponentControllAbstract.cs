using ARM.abstracts;
using ARM.abstracts.components;

namespace ARM.animation
{
	public abstract class GenericStartableComponentControllAbstract : GeneralComponentsAbstract, GenericTimeControllInterface
	{
		protected OnEvent onFinished;
		protected bool _isFinished;
		protected OnEvent onStart;

		public bool isFinished(){
			return _isFinished;
		}
		public void AddOnFinishedEventHandler(OnEvent method)
		{
			onFinished += method;
		}
		public void RemoveOnFinishedEventHandler(OnEvent method)
		{
			onFinished -= method;
		}
		/// <summary>
		/// Marks the component finished before notifying, so handlers that query isFinished already
		/// see true.
		/// </summary>
		protected void RaiseOnFinishedEventHandler()
		{
			_isFinished = true;
			if( onFinished != null ){				
				onFinished();
			}
		}
		
		protected bool _isPlaying;
		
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
	
		protected void RaiseOnStartEventHandler()
		{
			if (onStart != null) {
				onStart ();
			}
		}
		/// <summary>
		/// Runs nextStepMethod once the component is ready: at once if it already is, otherwise by
		/// subscribing before prepare so a synchronous ready event is not missed. A null component
		/// means nextStepMethod is never called.
		/// </summary>
		protected void addProcessInitStep( GeneralComponentsAbstract component, OnEvent nextStepMethod )
		{
			if (component != null) {			
				// check this is ready for start
				if( !component.isComponentIsReady()){
					// wait for ready to be done
					component.AddCompoentIsReadyEventHandler( nextStepMethod );
					// call for initing
					component.prepare();

				}else{
					// if already ready, go to next step
					nextStepMethod();
				}
			}
		}
		/// <summary>
		/// Same pattern for finishing: subscribe to the finished event before Play so a component
		/// that finishes synchronously still reaches nextStepMethod. A null component stops the
		/// chain.
		/// </summary>
		protected void addProcessStartStep( GenericStartableComponentControllAbstract component, OnEvent nextStepMethod )
		{
			if (component != null) {			
				// check this has already finished
				if( !component.isFinished()){
					// wait for finish
					component.AddOnFinishedEventHandler( nextStepMethod );
					// start playing
					component.Play();


				}else{
					// if already finished, go to next step
					nextStepMethod();
				}
			}

		}
    }

}
