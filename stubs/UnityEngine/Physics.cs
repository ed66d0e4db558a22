// Stand-in for Unity 4's Collider, BoxCollider and Physics (UnityEngine): axis-aligned boxes (rotation ignored)
// and ray casts against them.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled { get; set; } = true;

		// World box: the transform's position plus the scaled centre, the size scaled by the lossy scale.
		public Bounds bounds {
			get {
				Transform t = transform;
				Vector3 s = t.lossyScale;
				Vector3 abs = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
				return new Bounds(t.position + Vector3.Scale(s, boxCenter), Vector3.Scale(abs, boxSize));
			}
		}
		internal virtual Vector3 boxCenter { get { return Vector3.zero; } }
		internal virtual Vector3 boxSize { get { return Vector3.zero; } }
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 boxCenter { get { return center; } }
		internal override Vector3 boxSize { get { return size; } }
	}

	public static class Physics {
		// Every enabled collider on an active scene object that the ray meets, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray) {
			var hits = new List<RaycastHit>();
			foreach (var c in Object.findLive<Collider>()) {
				if (!c.enabled) continue;
				if (meets(ray, c.bounds, out float d))
					hits.Add(new RaycastHit { transform = c.transform, distance = d });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		// slab test; d is the distance to the entry point (0 when the ray starts inside)
		static bool meets(Ray r, Bounds b, out float d) {
			double near = 0, far = double.PositiveInfinity;
			Vector3 lo = b.min, hi = b.max;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, dir = { r.direction.x, r.direction.y, r.direction.z };
			float[] min = { lo.x, lo.y, lo.z }, max = { hi.x, hi.y, hi.z };
			d = 0;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(dir[i]) < 1e-9) {
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				double t1 = (min[i] - o[i]) / dir[i], t2 = (max[i] - o[i]) / dir[i];
				if (t1 > t2) { double x = t1; t1 = t2; t2 = x; }
				near = Math.Max(near, t1);
				far = Math.Min(far, t2);
				if (near > far) return false;
			}
			d = (float)near;
			return true;
		}
	}
}
