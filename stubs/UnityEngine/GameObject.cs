// Stand-in for the Unity engine (UnityEngine.GameObject): named, active/inactive holder of components, with a
// Transform; AddComponent runs the constructor, Awake and OnEnable; SetActive sends OnEnable/OnDisable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		readonly Transform _transform;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool active)
		{
			this.name = name;
			_activeSelf = active;
			_transform = (Transform)Host.CreateComponent(typeof(Transform), this);
			Host.Objects.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
		/// defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (_destroyed) return false;
				for (Transform t = _transform; t != null; t = t.parent)
					if (!t.gameObject._activeSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool before = activeInHierarchy;
			_activeSelf = value;
			if (before != activeInHierarchy) Host.SetTreeActive(this, value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = Host.CreateComponent(componentType, this);
			if (activeInHierarchy) Host.Activate(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in _components)
				if (c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in _components)
				if (c is T t) found.Add(t);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		/// <summary>This object's and its descendants' components of type T (interfaces too), depth first.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go._components)
				if (c is T t) found.Add(t);
			for (int i = 0; i < go._transform.childCount; i++)
				Collect(go._transform.GetChild(i).gameObject, includeInactive, found);
		}

		/// <summary>The first active GameObject with that name.</summary>
		public static GameObject Find(string name)
		{
			// A name containing '/' is compared whole here, unlike Unity, which follows it as a
			// path through the hierarchy.
			foreach (GameObject go in Host.Objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}
}
