// Stand-in for the Unity 4 player loop (UnityEngine, internal): object lists, script messages by reflection,
// activation, destruction, coroutines and invokes. Host.step drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();       // creation order, assets too
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // creation order
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Call> invokes = new List<Call>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static string pendingLevel;
		internal static int frame;

		// --- messages ---
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// Most-derived first, private methods of base classes too (like Unity).
		internal static MethodInfo find(Type type, string name, int args) {
			if (methods.TryGetValue((type, name, args), out var found)) return found;
			const BindingFlags all = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(all))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == args) { found = m; break; }
			return methods[(type, name, args)] = found;
		}
		// Exceptions of the script come out unwrapped.
		internal static object invoke(MethodInfo m, object target, object[] args) {
			return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
		internal static object call(MonoBehaviour mb, string name) {
			var m = find(mb.GetType(), name, 0);
			return m == null ? null : invoke(m, mb, null);
		}

		// --- activation ---
		internal static void walk(GameObject g, bool top, Action<GameObject> act) {
			if (!top && !g.self) return;
			act(g);
			foreach (var c in g.tr.children.ToArray()) walk(c.go, false, act);
		}
		internal static void tree(GameObject g, List<GameObject> all) {
			all.Add(g);
			foreach (var c in g.tr.children) tree(c.go, all);
		}
		internal static void awake(MonoBehaviour mb) {
			if (mb.awoken) return;
			mb.awoken = true;
			call(mb, "Awake");
			if (mb.on && !mb.destroyed && mb.go.activeInHierarchy) call(mb, "OnEnable");
		}
		// g became active in hierarchy: Awake the scripts never awoken, OnEnable the others.
		internal static void activate(GameObject g, bool top) {
			walk(g, top, o => {
				foreach (var c in o.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && o.activeInHierarchy) {
						if (!mb.awoken) awake(mb); else if (mb.on) call(mb, "OnEnable");
					}
			});
		}
		// g became inactive in hierarchy: OnDisable, and its coroutines stop.
		internal static void deactivate(GameObject g, bool top) {
			walk(g, top, o => {
				foreach (var c in o.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) {
						stopCoroutines(mb);
						if (mb.on) call(mb, "OnDisable");
					}
			});
		}

		// --- destruction ---
		internal static void destroyNow(Object o) {
			if (o is GameObject g) destroyObject(g);
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component c) destroyComponent(c);
			else o.destroyed = true;
		}
		static void destroyObject(GameObject g) {
			var all = new List<GameObject>();
			tree(g, all);
			foreach (var o in all) {
				if (o.destroyed) continue;
				foreach (var c in o.components.ToArray()) if (c is MonoBehaviour mb) destroyMessages(mb);
			}
			if (g.tr.parentT is not null) g.tr.parentT.children.Remove(g.tr);
			foreach (var o in all) {
				o.destroyed = true;
				foreach (var c in o.components) c.destroyed = true;
			}
		}
		static void destroyComponent(Component c) {
			if (c is MonoBehaviour mb) destroyMessages(mb);
			c.go.components.Remove(c);
			c.destroyed = true;
		}
		static void destroyMessages(MonoBehaviour mb) {
			if (mb.destroyed || !mb.awoken) return;
			stopCoroutines(mb);
			if (mb.on && mb.go.activeInHierarchy) call(mb, "OnDisable");
			call(mb, "OnDestroy");
		}

		// --- coroutines ---
		internal static void advance(Coroutine co) {
			bool more = false, ok = false;
			try { more = co.routine.MoveNext(); ok = true; }
			finally { if (!ok) co.done = true; }
			co.frame = frame;
			co.waitUntil = 0;
			co.www = null;
			if (!more) { co.done = true; return; }
			var y = co.routine.Current;
			if (y is WaitForSeconds w) co.waitUntil = Time.now + w.seconds;
			else if (y is WWW www) co.www = www;
		}
		internal static void stopCoroutines(MonoBehaviour mb) {
			foreach (var co in coroutines) if (ReferenceEquals(co.owner, mb)) co.done = true;
		}
		static void runCoroutines() {
			foreach (var co in coroutines.ToArray()) {
				if (co.done || co.frame == frame) continue;
				if (!Object.alive(co.owner)) { co.done = true; continue; }
				if (Time.now < co.waitUntil || (co.www is not null && !co.www.isDone)) continue;
				advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// --- Invoke / InvokeRepeating ---
		internal sealed class Call {
			internal MonoBehaviour owner; internal string method; internal double due; internal float rate; internal bool cancelled;
			internal Call(MonoBehaviour owner, string method, float delay, float rate) {
				this.owner = owner; this.method = method; this.due = Time.now + delay; this.rate = rate;
			}
		}
		internal static void cancelInvokes(MonoBehaviour mb, string method) {
			foreach (var c in invokes) if (ReferenceEquals(c.owner, mb) && (method == null || c.method == method)) c.cancelled = true;
		}
		static void runInvokes() {
			foreach (var c in invokes.ToArray()) {
				if (c.cancelled) continue;
				if (!Object.alive(c.owner)) { c.cancelled = true; continue; }
				if (Time.now < c.due) continue;
				if (c.rate > 0) c.due += c.rate; else c.cancelled = true;
				var m = find(c.owner.GetType(), c.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + c.owner.GetType().Name + "." + c.method + " couldn't be called.");
				else invoke(m, c.owner, null);
			}
			invokes.RemoveAll(c => c.cancelled);
		}

		// --- the frame ---
		static bool runs(MonoBehaviour b) {
			return !b.destroyed && b.on && b.awoken && !b.go.isAsset && b.go.activeInHierarchy;
		}
		internal static void step(float dt) {
			frame++;
			Time.advance(dt);
			Input.beginFrame();
			Host.meshesDrawn.Clear();
			Host.glShapes.Clear();
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			var bs = behaviours.ToArray();
			foreach (var b in bs)
				if (runs(b) && !b.started) {
					b.started = true;
					if (call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
				}
			// Nothing here calls FixedUpdate or runs physics, unlike Unity, which calls
			// FixedUpdate on its fixed timestep before Update.
			foreach (var b in bs) if (runs(b) && b.started) call(b, "Update");
			runCoroutines();
			runInvokes();
			foreach (var b in bs) if (runs(b) && b.started) call(b, "LateUpdate");
			foreach (var b in bs) if (runs(b) && b.started) call(b, "OnRenderObject");
			// OnGUI runs once per frame in this stub. Unity calls it at least twice per frame
			// (layout and repaint), plus once for each input event.
			foreach (var b in bs) if (runs(b) && b.started) call(b, "OnGUI");
			endFrame();
		}
		static void flushDestroys() {
			while (pendingDestroy.Count > 0) {
				var l = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (var o in l) if (Object.alive(o)) destroyNow(o);
			}
		}
		static void endFrame() {
			flushDestroys();
			if (pendingLevel == null) return;
			string level = pendingLevel;
			pendingLevel = null;
			foreach (var g in roots())
				if (!g.keep && (g.hideFlags & HideFlags.DontSave) == 0 && !g.destroyed) destroyObject(g);
			flushDestroys();
			Host.loadedLevel = level;
			Host.sceneLoaded?.Invoke(level);
		}

		internal static List<GameObject> roots() {
			var l = new List<GameObject>();
			foreach (var g in objects) if (!g.destroyed && !g.isAsset && g.tr.parentT is null) l.Add(g);
			return l;
		}

		internal static void reset() {
			// Loaded assets stay, as the game's caches of loaded bundles still hold them.
			foreach (var g in objects) {
				if (g.isAsset) continue;
				g.destroyed = true;
				foreach (var c in g.components) c.destroyed = true;
			}
			objects.RemoveAll(g => g.destroyed); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
			pendingLevel = null;
			frame = 0;
		}
	}
}
