/*
 * Routes "name|rest" strings from the dispatcher's generic event to configurable components found
 * under the listed GameObjects, keyed by their GameObject name. Start collects the components and
 * builds the lookup. configByString strips the name and forwards the remainder to the matching
 * component. Reset resets each collected component whose name differs from this object's.
 */
using UnityEngine;
using MelneRa.SimpleEvents;
using System.Collections.Generic;
using System.Linq;

namespace MelneRa.SimpleEvents
{
	public class GenericConfig :ConfigurableListenerEventAbstract
	{
		
		public GameObject [] gameObjectsToFind;
		protected  List<ConfigurableListenerEventInterface> configurables = new List<ConfigurableListenerEventInterface>();
		public Dictionary<string,ConfigurableListenerEventInterface> _configurableComponents = new Dictionary<string, ConfigurableListenerEventInterface>();
		
		public List<GameObject> DebugConfigurableComponents = new List<GameObject>();
		
		
		void Start()
		{
			
			
			
			// With no objects to search, the component does not register with the dispatcher at
			// all, so it receives neither events nor resets.
			if(gameObjectsToFind == null || gameObjectsToFind.Length == 0)
			{
				return;
				
			}
			
			MelneRaEventDispatcher.GetInstance().AddEventListener(MelneRaEventDispatcher.EventNames.GENERIC, configByString) ;
			MelneRaEventDispatcher.GetInstance().AddToResetList(Reset);
			
			foreach (GameObject go in gameObjectsToFind)
			{
				
				ConfigurableListenerEventInterface [] gocfs = go.GetComponentsInChildren<ConfigurableListenerEventInterface>();
				
				if(gocfs.Length > 0)
				{
					configurables.AddRange(gocfs);
				}
				
			}
			
			
			if(configurables!=null && configurables.Count > 0)
			{
				
				foreach(ConfigurableListenerEventInterface cf in configurables)
				{
					
					// Skips entries whose name matches this object's, including this component
					// itself when it sits under a listed object.
					if(cf.getUniqueName() == getUniqueName())
					{					
						
						continue;
					}
					
					// Dictionary.Add throws on a duplicate key, so two found components on
					// GameObjects with the same name stop Start at that point.
					_configurableComponents.Add(cf.getUniqueName(),cf);
					DebugConfigurableComponents.Add(cf.getGameObjectReference());
				}				
				
			}
			
			
		}
		
		public override void configByString(string metadado)
		{
			
			
			char[] separadores  = new [] {'|'}; 
			
			string[] valores =metadado.Split(separadores);
			
			if(valores == null || valores.Length == 0)
			{
				return;
			}		

			
			// For example, "Gravity|0|-5|0" sends "0|-5|0" to the component on the GameObject
			// named Gravity. Unknown names are ignored.
			string nameComponent = valores[0];
			
			if(_configurableComponents.ContainsKey(nameComponent))
			{
				List<string> subparam = valores.ToList<string>();				
				subparam.RemoveAt(0);
				string subParamienter = string.Join(new string(separadores),subparam.ToArray());
				_configurableComponents[nameComponent].configByString(subParamienter);
				
			}
			
			
			
		} 
		
		public override void Reset()
		{
			
			if(configurables!=null && configurables.Count > 0)
				
			{
				foreach(ConfigurableListenerEventInterface cf in configurables)
				{
					if(cf.getUniqueName() != getUniqueName())
					{					
						cf.Reset();
					}
				}				
				
			}
		}
	}
}
