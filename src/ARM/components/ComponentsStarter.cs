using UnityEngine;
using System.Collections.Generic;
using ARM.abstracts.components;

namespace ARM.components{
	/// <summary>
	/// Becomes ready once every listed component reports ready.
	/// </summary>
	public class ComponentsStarter : GeneralComponentsAbstract {

		protected GeneralComponentsAbstract[] components;

		public List<GeneralComponentsAbstract> componentsToInit = new List<GeneralComponentsAbstract>(); 

		/// <summary>
		/// Rebuilds the array on every add so prepare and checkAllIsComplete see the full list.
		/// </summary>
		public void AddComponent( GeneralComponentsAbstract component  ){
			componentsToInit.Add(component);

			components = componentsToInit.ToArray();
		}
		public override void prepare ()
		{
			if (components == null) {
				components = componentsToInit.ToArray();
			}
			// An empty list, or one whose components are all ready already, raises ready here.
			checkAllIsComplete();
			if (_isComponentReady)
				return;
			if (components != null) {
				foreach (GeneralComponentsAbstract component in components) {
					// Already-ready components are skipped; the last of the others to get ready
					// raises ready through checkAllIsComplete.
					if( !component.isComponentIsReady() ){
						component.AddCompoentIsReadyEventHandler( checkAllIsComplete );
						component.prepare();
					}
				}
			}
		}

		private void checkAllIsComplete(){
			if (components != null) {
				foreach (GeneralComponentsAbstract component in components) {
					if( !component.isComponentIsReady() ){
						return;
					}
				}
			}
			RaiseComponentIsReady();
		}

	}

}
