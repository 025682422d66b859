// Stand-in for the Unity engine (UnityEngine.Component, UnityEngine.Behaviour): a part of a GameObject; its name is
// the GameObject's; GetComponent* calls go to the GameObject. Behaviour adds the enabled flag (OnEnable/OnDisable).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool _awoken, _enableSent, _started;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject?.transform; } }

		public override string name
		{
			get { return _gameObject is null ? base.name : _gameObject.name; }
			set { if (_gameObject is null) base.name = value; else _gameObject.name = value; }
		}

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (_awoken && !_destroyed && _gameObject.activeInHierarchy)
				{
					if (value) Host.Activate(this);
					else Host.Deactivate(this);
				}
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && !_destroyed && _gameObject.activeInHierarchy; } }
	}
}
