// Stand-in for the Unity engine (UnityEngine.Object): base of every engine object; identity, "destroyed" state
// (compares equal to null once destroyed, as in Unity), Destroy, Instantiate and FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		readonly int _id = ++_nextId;
		string _name = "";
		internal bool _destroyed, _dying;

		public virtual string name { get { return _name; } set { _name = value; } }

		public int GetInstanceID() { return _id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		static bool IsNull(Object o) { return o is null || o._destroyed; }

		/// <summary>Destroys at the end of the current frame (Host.Step), as Unity does.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) Host.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj)) Host.DestroyNow(obj);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Host.Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (go is T g) found.Add(g);
				foreach (Component c in go._components)
					if (c is T t) found.Add(t);
			}
			return found.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		/// <summary>
		/// Clones a GameObject (or a component's GameObject; nothing else is instantiated here) with its children and components. Every field is
		/// copied by value (arrays and lists get new containers); references to objects inside the cloned
		/// hierarchy point to their clones; delegates are not copied (Unity does not serialize them).
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			// Anything other than a GameObject or Component fails this cast with an
			// InvalidCastException in this stub, unlike Unity, which also clones other Objects
			// such as ScriptableObjects.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject root = CloneTree(source, null, map, made);
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			root.name = source.name + "(Clone)";
			root.transform.position = source.transform.position;
			root.transform.rotation = source.transform.rotation;
			foreach (GameObject go in made)
				if (go.activeInHierarchy)
					foreach (Component c in go._components.ToArray()) Host.Activate(c);
			return map[original];
		}

		static GameObject CloneTree(GameObject from, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(from.name, false);
			go.tag = from.tag;
			go._activeSelf = from._activeSelf;
			made.Add(go);
			map[from] = go;
			map[from.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = from.transform.localPosition;
			go.transform.localRotation = from.transform.localRotation;
			go.transform.localScale = from.transform.localScale;
			foreach (Component c in from._components)
			{
				if (c is Transform) continue;
				Component copy = Host.CreateComponent(c.GetType(), go);
				if (c is Behaviour b) ((Behaviour)copy)._enabled = b._enabled;
				map[c] = copy;
			}
			for (int i = 0; i < from.transform.childCount; i++)
				CloneTree(from.transform.GetChild(i).gameObject, go.transform, map, made);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			// Copies every instance field, private and non-serialized ones included, unlike Unity,
			// which copies only serialized fields; referenced Materials are also duplicated in
			// CopyValue, whereas Unity keeps such asset references shared.
			for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				if (map.TryGetValue(o, out Object mapped)) return mapped;
				if (o is Material m && !IsNull(m)) return map[o] = new Material(m);
				return o;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
				return copy;
			}
			return value;
		}
	}
}
