// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): base of the scripts; the Host loop calls their
// Awake/OnEnable/Start/Update/LateUpdate/OnGUI/... by name; coroutines and Invoke timers run in the Host loop.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine up to its first yield now; it goes on in the following frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Host.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine) { Host.StopCoroutines(this, routine); }

		/// <summary>Calls the method of that name on this object after the given seconds of game time.</summary>
		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time); }
	}
}
