// Stand-in for the Unity engine (UnityEngine.YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame):
// what a coroutine may yield; the Host loop decides when it resumes.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal int waitFrame;
		internal float waitTime;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			stack.Push(routine);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
