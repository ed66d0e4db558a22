// Stand-in for Unity 4's UnityEngine.Object: name, hideFlags, Instantiate, Destroy, DontDestroyOnLoad and the fake null.
// Notes for the other stand-ins:
// - Object.findLive<T>() lists the components T on scene objects that are active in hierarchy, in creation order.
// - Instantiate builds each copied component (and any other Object, e.g. a Material) as a fresh instance of its type
//   (parameterless ctor, may be non-public, so field initializers run) and then copies the fields declared below
//   Object/Component/Behaviour/MonoBehaviour: value types, strings and Objects are copied (Objects inside the copied
//   tree are remapped to their copies); arrays, List<>, Dictionary<,>, HashSet<> and Hashtable get their own shallow
//   copies; delegates keep the fresh instance's value; other class instances keep the fresh instance's value unless
//   that is null, then the original's reference is shared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

	public class Object {
		internal string objName = "";
		internal bool destroyed;

		public string name {
			get { return this is Component c && c.go is not null ? c.go.objName : objName; }
			set { if (this is Component c && c.go is not null) c.go.objName = value; else objName = value; }
		}
		public HideFlags hideFlags { get; set; }

		internal static bool alive(Object o) { return o is not null && !o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			if (a is null) return !alive(b);
			if (b is null) return !alive(a);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return alive(o); }
		public override bool Equals(object o) { return (o is null || o is Object) && this == (Object)o; }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// --- lifetime ---
		public static void Destroy(Object o) {
			if (alive(o) && !Engine.pendingDestroy.Contains(o)) Engine.pendingDestroy.Add(o);
		}
		public static void DestroyImmediate(Object o) { if (alive(o)) Engine.destroyNow(o); }
		public static void DestroyObject(Object o) { Destroy(o); }
		public static void DontDestroyOnLoad(Object o) {
			GameObject g = o as GameObject;
			if (g is null && o is Component c) g = c.go;
			if (g is not null) g.keep = true;
		}

		internal static IEnumerable<T> findLive<T>() where T : Component {
			foreach (var g in Engine.objects.ToArray())
				if (!g.destroyed && !g.isAsset && g.activeInHierarchy)
					foreach (var c in g.components.ToArray()) if (c is T t && !c.destroyed) yield return t;
		}

		// --- Instantiate ---
		public static Object Instantiate(Object original) {
			if (!alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src is null) {
				var o = (Object)create(original.GetType());
				copyFields(original, o, null);
				o.objName = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var root = cloneTree(src, null, map);
			root.objName = src.objName + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) copyFields(pair.Key, pair.Value, map);
			if (root.activeInHierarchy) Engine.activate(root, true);
			return map[original];
		}

		static GameObject cloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			var go = new GameObject(src.objName, false);
			map[src] = go;
			map[src.tr] = go.tr;
			go.tag = src.tag;
			go.self = src.self;
			go.hideFlags = src.hideFlags;
			Transform t = go.tr, s = src.tr;
			t.localPosition = s.localPosition; t.localScale = s.localScale; t.localEulerAngles = s.localEulerAngles;
			if (parent is not null) { t.parentT = parent; parent.children.Add(t); }
			foreach (var c in src.components.ToArray()) {
				if (c is Transform || c.destroyed) continue;
				var cc = (Component)create(c.GetType());
				if (c is Behaviour b) ((Behaviour)cc).on = b.on;
				go.attach(cc);
				map[c] = cc;
			}
			foreach (var child in s.children.ToArray()) cloneTree(child.go, t, map);
			return go;
		}

		internal static object create(Type t) {
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		static void copyFields(Object src, Object dst, Dictionary<Object, Object> map) {
			const BindingFlags all = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(all)) f.SetValue(dst, copyValue(f.GetValue(src), f.GetValue(dst), map));
		}

		static object remap(object v, Dictionary<Object, Object> map) {
			return v is Object o && map != null && map.TryGetValue(o, out var m) ? m : v;
		}

		static object copyValue(object v, object fresh, Dictionary<Object, Object> map) {
			if (v is null) return null;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Object) return remap(v, map);
			if (v is Delegate) return fresh;
			if (v is Array a) {
				var b = (Array)a.Clone();
				if (b.Rank == 1 && !t.GetElementType().IsValueType)
					for (int i = 0; i < b.Length; i++) b.SetValue(remap(b.GetValue(i), map), i);
				return b;
			}
			if (v is Hashtable h) return new Hashtable(h);
			if (t.IsGenericType) {
				var d = t.GetGenericTypeDefinition();
				var args = t.GetGenericArguments();
				if (d == typeof(List<>)) {
					var l = (IList)Activator.CreateInstance(t);
					foreach (var e in (IList)v) l.Add(remap(e, map));
					return l;
				}
				if (d == typeof(Dictionary<,>))
					return t.GetConstructor(new[] { typeof(IDictionary<,>).MakeGenericType(args) }).Invoke(new[] { v });
				if (d == typeof(HashSet<>))
					return t.GetConstructor(new[] { typeof(IEnumerable<>).MakeGenericType(args) }).Invoke(new[] { v });
			}
			return fresh ?? v;
		}
	}
}
