// Stand-in for the Unity engine (UnityEngine.Physics, RaycastHit, Collider, BoxCollider): ray casts against the
// enabled box colliders of active objects, in world space through each object's transform; gravity value.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = new Vector3(1, 1, 1);
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
	}

	public static class Physics
	{
		internal static readonly Vector3 DefaultGravity = new Vector3(0, -9.81f, 0);

		public static Vector3 gravity { get; set; } = DefaultGravity;

		/// <summary>The nearest enabled box collider the ray enters (a ray starting inside a box does not hit it).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = ray.direction.normalized;
			float best = float.PositiveInfinity;
			foreach (GameObject go in Host.Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go._components)
				{
					if (!(c is BoxCollider box) || !box.enabled) continue;
					Vector3 o = go.transform.InverseTransformPoint(ray.origin);
					Vector3 d = go.transform.InverseTransformPoint(ray.origin + dir) - o;
					float t = Enter(o, d, box.size * 0.5f);
					if (t >= 0 && t <= best)
					{
						best = t;
						hitInfo = new RaycastHit { collider = box, point = ray.origin + dir * t };
					}
				}
			}
			return !(hitInfo.collider is null);
		}

		/// <summary>Slab test: parameter where o + d*t enters the box [-half, half], or -1.</summary>
		static float Enter(Vector3 o, Vector3 d, Vector3 half)
		{
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z) };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (os[i] < -hs[i] || os[i] > hs[i]) return -1;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
			}
			return tMin <= tMax && tMin >= 0 ? tMin : -1;
		}
	}
}
