// Stand-in for Unity 4's Component and Behaviour (UnityEngine): the parts attached to a GameObject.
using System;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.tr; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }

		// Unity 4 shorthands
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Behaviour : Component {
		internal bool on = true;

		// Plain (non-virtual): game scripts declare their own `enabled` that hides it.
		public bool enabled {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				if (this is MonoBehaviour mb && mb.awoken && !destroyed && go.activeInHierarchy && !go.isAsset)
					Engine.call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}
}
