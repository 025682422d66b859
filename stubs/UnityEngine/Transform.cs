// Stand-in for the Unity engine (UnityEngine.Transform): local position/rotation/scale, the parent chain giving the
// world values, directions, Rotate/RotateAround/LookAt and point conversions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		Vector3 _localPosition = new Vector3(0, 0, 0);
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = new Vector3(1, 1, 1);
		Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 position
		{
			get { return _parent is null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent is null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent is null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		/// <summary>
		/// Multiplies the local scales down the chain and ignores rotations between levels; Unity
		/// derives lossyScale from the world matrix, so the two differ when a rotated child sits
		/// under a non-uniformly scaled parent.
		/// </summary>
		public Vector3 lossyScale { get { return _parent is null ? _localScale : Mul(_parent.lossyScale, _localScale); } }

		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, _parent)) return;
			for (Transform t = parent; !(t is null); t = t._parent)
				if (ReferenceEquals(t, this)) throw new InvalidOperationException("A transform can't be its own ancestor.");
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			_parent?._children.Remove(this);
			_parent = parent;
			parent?._children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				_localScale = parent is null ? ws : Div(ws, parent.lossyScale);
			}
			bool isActive = gameObject.activeInHierarchy;
			if (wasActive != isActive) Host.SetTreeActive(gameObject, isActive);
		}

		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }

		/// <summary>The child with that name; a path "a/b" goes down several levels.</summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current._children)
					if (child.name == part) { next = child; break; }
				if (next is null) return null;
				current = next;
			}
			return current;
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = _localPosition + _localRotation * Mul(_localScale, point);
			return _parent is null ? p : _parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = _parent is null ? point : _parent.InverseTransformPoint(point);
			return Div(Quaternion.Inverse(_localRotation) * (p - _localPosition), _localScale);
		}

		/// <summary>Rotates by angle degrees around axis given in local space.</summary>
		public void Rotate(Vector3 axis, float angle) { _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.magnitude > 1e-6f) rotation = Quaternion.LookRotation(dir, Vector3.up);
		}

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}
}
