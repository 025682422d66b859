/*
 * Subscribes show to the global show-page event and reports itself ready at once in prepare.
 */
using UnityEngine;


using MagicTV.abstracts.screens;
using MagicTV.globals;
using MagicTV.globals.events;

namespace MagicTV.gui.screens{
	public class HowToScreen : GeneralScreenAbstract{

		public HowToScreen (){
		}

		public override void prepare(){
			AppRootEvents.GetInstance().GetScreen().AddShowPageCalledEventHandler(show);
			RaiseComponentIsReady();
		}

		private void checkSelected(){
		}

		public override void hide(){
		}
		public override void show(){
		}
	}

}
