// Stand-in for Unity 4's GameObject (UnityEngine): a named, tagged, activatable node holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool self = true;   // activeSelf
		internal bool isAsset;       // not in the scene: not updated, not found, no messages
		internal bool keep;          // DontDestroyOnLoad
		string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false) {
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset) {
			objName = name;
			isAsset = asset;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			Engine.objects.Add(this);
		}

		// A GameObject outside the scene (a prefab built from a view file).
		internal static GameObject createAsset(string name) { return new GameObject(name, true); }

		public Transform transform { get { return tr; } }
		public string tag { get { return _tag; } set { _tag = value; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (tr.parentT is null || tr.parentT.go.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			if (!isAsset && was != activeInHierarchy) {
				if (value) Engine.activate(this, true); else Engine.deactivate(this, true);
			}
		}

		// --- components ---
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) {
			var c = (Component)create(componentType);
			attach(c);
			if (c is MonoBehaviour mb && !isAsset && activeInHierarchy) Engine.awake(mb);
			return c;
		}
		internal void attach(Component c) {
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
		}

		public T GetComponent<T>() where T : Component {
			foreach (var c in components) if (c is T t && !c.destroyed) return t;
			return null;
		}
		public T[] GetComponents<T>() where T : Component {
			var l = new List<T>();
			foreach (var c in components) if (c is T t && !c.destroyed) l.Add(t);
			return l.ToArray();
		}
		// Like Unity 4: only components on active objects.
		public T GetComponentInChildren<T>() where T : Component {
			var a = GetComponentsInChildren<T>(false);
			return a.Length > 0 ? a[0] : null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			var l = new List<T>();
			collect(this, l, includeInactive);
			return l.ToArray();
		}
		static void collect<T>(GameObject g, List<T> l, bool includeInactive) where T : Component {
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (var c in g.components) if (c is T t && !c.destroyed) l.Add(t);
			foreach (var ch in g.tr.children) collect(ch.go, l, includeInactive);
		}

		// Unity 4 shorthands
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		// Calls the method on every script of this object that has it; nothing if none (or the object is inactive).
		public void SendMessage(string methodName) { send(methodName, null, false); }
		public void SendMessage(string methodName, object value) { send(methodName, value, true); }
		void send(string methodName, object value, bool hasValue) {
			if (!activeInHierarchy) return;
			foreach (var c in components.ToArray()) {
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				var m = hasValue ? Engine.find(mb.GetType(), methodName, 1) : null;
				if (m != null) { Engine.invoke(m, mb, new[] { value }); continue; }
				m = Engine.find(mb.GetType(), methodName, 0);
				if (m != null) Engine.invoke(m, mb, null);
			}
		}

		// --- lookup ---
		// "a/b/c" finds an active scene object c whose parent is b, whose parent is a; "/a/b": a must be a root.
		public static GameObject Find(string name) {
			bool rooted = name.StartsWith("/");
			var parts = name.Trim('/').Split('/');
			foreach (var g in Engine.objects) {
				if (g.destroyed || g.isAsset || !g.activeInHierarchy) continue;
				Transform t = g.tr;
				int i = parts.Length - 1;
				for (; i >= 0 && t is not null && t.go.objName == parts[i]; i--) t = t.parentT;
				if (i < 0 && !(rooted && t is not null)) return g;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			var l = new List<GameObject>();
			foreach (var g in Engine.objects)
				if (!g.destroyed && !g.isAsset && g.activeInHierarchy && g._tag == tag) l.Add(g);
			return l.ToArray();
		}
	}
}
