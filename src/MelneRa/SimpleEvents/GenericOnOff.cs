/*
 * Switches components that implement OnOffListenerEventInterface on or off from "name|bool"
 * strings. The components are found under the listed GameObjects and keyed by GameObject name.
 * Start collects them and skips names equal to its own. This class does not register with the
 * dispatcher in Start.
 */
using UnityEngine;
using MelneRa.SimpleEvents;
using System.Collections.Generic;
using System.Linq;

namespace MelneRa.SimpleEvents
{
	public class GenericOnOff :ConfigurableListenerEventAbstract
	{
		
		public GameObject [] gameObjectsToFind;
		protected  List<OnOffListenerEventInterface> configurables = new List<OnOffListenerEventInterface>();
		protected Dictionary<string,OnOffListenerEventInterface> _configurableComponents = new Dictionary<string, OnOffListenerEventInterface>();
		
		public List<GameObject> DebugConfigurableComponents = new List<GameObject>();
		
		
		void Start()
		{
			
			
			
			// With nothing to search, the lookup stays empty and every configByString call is
			// ignored.
			if(gameObjectsToFind == null || gameObjectsToFind.Length == 0)
			{
				return;
				
			}
			
			foreach (GameObject go in gameObjectsToFind)
			{
				
				OnOffListenerEventInterface [] gocfs = go.GetComponentsInChildren<OnOffListenerEventInterface>();
				
				if(gocfs.Length > 0)
				{
					configurables.AddRange(gocfs);
				}
				
			}
			
			
			if(configurables!=null && configurables.Count > 0)
			{
				
				foreach(OnOffListenerEventInterface cf in configurables)
				{
					
					if(cf.getUniqueName() == getUniqueName())
					{					
						
						continue;
					}
					
					// Dictionary.Add throws if two found components share a GameObject name.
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

			
			string nameComponent = valores[0];
			
			if(_configurableComponents.ContainsKey(nameComponent))
			{
				List<string> subparam = valores.ToList<string>();				
				subparam.RemoveAt(0);
				string subParamienter = string.Join(new string(separadores),subparam.ToArray());
				
				bool booleandValue;
				
				// bool.TryParse accepts only "true" or "false", in any letter case. Anything else
				// leaves false, so "Lamp|True" turns Lamp on while "Lamp|1" or "Lamp|true|x" turns
				// it off.
				bool.TryParse(subParamienter,out booleandValue);
				
				if(booleandValue)
				{
                    _configurableComponents[nameComponent].turnOn();
				}else
				{
					 _configurableComponents[nameComponent].turnOff();
				}
				
				
			}
			
			
			
		} 
		
		/// <summary>
		/// Resets every collected component, including any that share this object's name, which
		/// configByString skips.
		/// </summary>
		public override void Reset()
		{
			
			if(configurables!=null && configurables.Count > 0)
				
			{
				foreach(OnOffListenerEventInterface cf in configurables)
				{
					cf.ResetOnOff();
				}				
				
			}
		}
	}
}
