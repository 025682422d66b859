/*
 * Base MonoBehaviour for configurable listeners: subclasses supply string configuration and reset,
 * and the unique name is the GameObject's name.
 */
using UnityEngine;


public abstract class ConfigurableListenerEventAbstract : MonoBehaviour,ConfigurableListenerEventInterface
{				
	
	public abstract void configByString(string metadata); 
	
	public abstract void Reset();
	
	public string getUniqueName()
	{
		return this.gameObject.name;
	}
	
	public GameObject getGameObjectReference()
	{
		return this.gameObject;
	}
		
}
