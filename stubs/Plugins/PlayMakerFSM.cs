// Stand-in for the PlayMaker plug-in (PlayMakerFSM): a state machine component; the events sent to it are logged and recorded.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	/// <summary>Every event sent to any FSM: "PlayMakerFSM &lt;object name&gt; event &lt;event name&gt;".</summary>
	public static readonly List<string> SentEvents = new List<string>();

	/// <summary>
	/// The FSM authored for a presentation calls FSMIsReady on its object when it starts.
	/// </summary>
	void Start()
	{
		foreach(MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>())
		{
			MethodInfo ready = behaviour.GetType().GetMethod("FSMIsReady", System.Type.EmptyTypes);
			if(ready != null)
				ready.Invoke(behaviour, null);
		}
	}

	public void SendEvent(string eventName)
	{
		string entry = "PlayMakerFSM " + gameObject.name + " event " + eventName;
		SentEvents.Add(entry);
		Debug.Log(entry);
	}
}
