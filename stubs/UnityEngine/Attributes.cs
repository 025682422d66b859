// Stand-in for the Unity engine (UnityEngine.RequireComponent, UnityEngine.UnityException): AddComponent adds the
// required components first; UnityException is the engine's exception type.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class UnityException : Exception { }
}
