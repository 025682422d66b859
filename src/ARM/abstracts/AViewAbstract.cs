using UnityEngine;

namespace ARM.abstracts{
	/// <summary>
	/// A view in the scene that can be hidden.
	/// </summary>
	public abstract class AViewAbstract : MonoBehaviour {

		public abstract void Hide();
	}
}
