// Stand-in for the Unity engine (UnityEngine.Camera): a pinhole camera at its transform, looking along +z, with a
// vertical field of view; Camera.main is the enabled camera tagged or named "MainCamera", else the first one.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in Host.Objects)
				{
					if (!go.activeInHierarchy) continue;
					foreach (Component c in go._components)
					{
						if (!(c is Camera cam) || !cam.enabled) continue;
						if (go.tag == "MainCamera" || go.name == "MainCamera") return cam;
						if (first is null) first = cam;
					}
				}
				return first;
			}
		}

		float TanHalf { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

		/// <summary>Direction in camera space through a screen point (z = 1).</summary>
		Vector3 LocalDirection(Vector3 screen)
		{
			float nx = Screen.width == 0 ? 0 : screen.x / Screen.width * 2f - 1f;
			float ny = Screen.height == 0 ? 0 : screen.y / Screen.height * 2f - 1f;
			return new Vector3(nx * TanHalf * aspect, ny * TanHalf, 1f);
		}

		/// <summary>The ray from the near plane through the screen point (pixels, origin bottom left).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Quaternion rot = transform.rotation;
			Vector3 local = LocalDirection(position);
			return new Ray(transform.position + rot * (local * nearClipPlane), (rot * local).normalized);
		}

		/// <summary>Screen pixels of a world point; z is its depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (p.z == 0) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
			float nx = p.x / (p.z * TanHalf * aspect), ny = p.y / (p.z * TanHalf);
			return new Vector3((nx + 1f) / 2f * Screen.width, (ny + 1f) / 2f * Screen.height, p.z);
		}

		/// <summary>The world point at the screen point and at depth position.z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * (LocalDirection(position) * position.z);
		}
	}
}
