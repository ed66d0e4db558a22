// Stand-in for Unity 4's Transform (UnityEngine): parent/children, position and scale composed up the tree,
// rotation kept as Euler angles (added up the tree, never composed into positions).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }

		public Vector3 position {
			get { return parentT is null ? localPosition : parentT.position + mul(parentT.lossyScale, localPosition); }
			set { localPosition = parentT is null ? value : div(value - parentT.position, parentT.lossyScale); }
		}
		/// <summary>
		/// This is the product of local scales up the tree, component by component; Unity's
		/// lossyScale also folds in parent rotations, so the two agree only when no parent is
		/// rotated.
		/// </summary>
		public Vector3 lossyScale {
			get { return parentT is null ? localScale : mul(parentT.lossyScale, localScale); }
		}
		public Vector3 eulerAngles {
			get { return parentT is null ? localEulerAngles : parentT.eulerAngles + localEulerAngles; }
			set { localEulerAngles = parentT is null ? value : value - parentT.eulerAngles; }
		}
		/// <summary>
		/// This is read-only here, whereas Unity's rotation also has a setter. It returns the
		/// summed Euler angles wrapped as they are, not a true composed quaternion.
		/// </summary>
		public Quaternion rotation {
			get { return Quaternion.Euler(eulerAngles); }
		}

		static Vector3 mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static float div(float a, float b) { return b == 0 ? 0 : a / b; }
		static Vector3 div(Vector3 a, Vector3 b) { return new Vector3(div(a.x, b.x), div(a.y, b.y), div(a.z, b.z)); }

		// Like Unity: keeps the world position, scale and rotation.
		public Transform parent {
			get { return parentT; }
			set {
				if (ReferenceEquals(parentT, value)) return;
				for (var p = value; p is not null; p = p.parentT)
					if (ReferenceEquals(p, this)) throw new InvalidOperationException("a transform can't be its own ancestor");
				Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
				bool was = go.activeInHierarchy, wasAsset = go.isAsset;
				if (parentT is not null) parentT.children.Remove(this);
				parentT = value;
				if (value is not null) {
					value.children.Add(this);
					var all = new List<GameObject>();
					Engine.tree(go, all);
					foreach (var g in all) g.isAsset = value.go.isAsset;
				}
				position = pos;
				localScale = parentT is null ? scale : div(scale, parentT.lossyScale);
				eulerAngles = euler;
				bool now = go.activeInHierarchy;
				if (go.isAsset || (!wasAsset && was == now)) return;
				if (now) Engine.activate(go, true); else if (!wasAsset) Engine.deactivate(go, true);
			}
		}

		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }

		// "a/b": the child a, then its child b (inactive ones too).
		public Transform Find(string name) {
			Transform t = this;
			foreach (var part in name.Split('/')) {
				Transform found = null;
				foreach (var c in t.children) if (c.go.objName == part) { found = c; break; }
				if (found is null) return null;
				t = found;
			}
			return t;
		}
	}
}
