// Stand-in for the Unity engine (UnityEngine.Coroutine): a running coroutine; the Host loop decides when it resumes.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal int waitFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			stack.Push(routine);
		}
	}
}
