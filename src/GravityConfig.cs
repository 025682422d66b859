/*
 * Sets the global physics gravity from a pipe-separated vector string, and Reset restores a
 * downward gravity of 9.81.
 */
using UnityEngine;

public class GravityConfig : MonoBehaviour,ConfigurableListenerEventInterface {


	public string getUniqueName()
	{
		return this.gameObject.name;
	}
	
	
	public void configByString(string metadata)
	{
		var vec = PipeToVector3.Parse(metadata);
		// A string that does not parse to a vector leaves gravity unchanged.
		if(vec!=null)
		{
			Physics.gravity = vec.Value;
		}
	}
	
	public void Reset()
	{
		Physics.gravity = new Vector3(0,-9.81f,0);
	}
	
	
	public GameObject getGameObjectReference()
	{
		return this.gameObject;
	}
}
