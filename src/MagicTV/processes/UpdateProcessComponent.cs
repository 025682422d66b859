/*
 * Wraps an optional update process. With none assigned, it reports ready at once and, on Play,
 * finished at once. Otherwise Play is also triggered by content update events, and completion
 * raises update-complete, then finished, then stops both.
 */
using UnityEngine;
using ARM.animation;
using ARM.abstracts;
using MagicTV.globals.events;
using MagicTV.globals;

namespace MagicTV.processes
{
	public class UpdateProcessComponent : GenericStartableComponentControllAbstract
	{
		
		
		public override void prepare()
		{
			if(updateProcess == null)
			{
				RaiseComponentIsReady();
				return;
			}

			ContentEvents.GetInstance().onUpdate += this.Play;
			updateProcess.AddCompleteEventhandler(this.downloadCompleted);

			if(!updateProcess.isComponentIsReady())
			{
				// Readiness is forwarded from the process rather than raised here.
				updateProcess.AddCompoentIsReadyEventHandler(RaiseComponentIsReady);
				updateProcess.prepare();
				return;
			}


			RaiseComponentIsReady();
		}
		
		public ProgressEventsAbstract updateProcess;
		
		
		public override void Play()
		{
					
		    base.Play();
			
			if(updateProcess == null)
			{
				RaiseOnFinishedEventHandler();
				return;
			}
			updateProcess.Play();
			
		}
		
		private void downloadCompleted()
		{
			ContentEvents.GetInstance().RaiseUpdateComplete();

			RaiseOnFinishedEventHandler();
			
			Stop();

		}
		
		public override void Stop()
		{
			base.Stop();
			if(updateProcess == null)
				return;
			updateProcess.Stop();

		}
		
		/// <summary>
		/// Pause skips the base implementation and only pauses the process.
		/// </summary>
		public override void Pause()
		{
			if(updateProcess == null)
				return;
			updateProcess.Pause();
		}
	}
}
