// Not Unity: reads view files, the XML stand-in for prefabs and other assets (AssetBundle.mainAsset,
// Resources.Load). The objects built are assets (outside the scene); the game instantiates them.
//   <GameObject name="A" active="false" tag="T" localPosition="0,1,0">   GameObject, then Transform members
//     <UILabel text="hi" target="child/b"/>    a component: the type's simple name; attributes set its members
//     <Animation><clip name="move" length="0.5" wrapMode="Loop"/></Animation>   nested elements: the type's readView
//     <GameObject name="child"> ... </GameObject>
//   </GameObject>
// or a root <Material shader="Diffuse" color="1,0,0"/>, <Texture2D name="x"/>, <AudioClip name="x" length="2"/>
// (any Object type: its members set likewise).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace UnityEngine {
	internal sealed class ViewLoader {
		const BindingFlags members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		readonly string source;
		GameObject root;
		// members holding GameObjects/Components, set once the whole tree is built
		readonly List<(object target, MemberInfo member, Type type, string value)> refs = new List<(object, MemberInfo, Type, string)>();

		ViewLoader(string source) { this.source = source; }

		internal static Object loadFile(string path) { return parse(File.ReadAllBytes(path), path); }

		// null (and an error logged) when the bytes are no XML; an error in the view itself throws.
		internal static Object parse(byte[] bytes, string source) {
			var doc = new XmlDocument();
			try {
				using (var s = new MemoryStream(bytes)) doc.Load(s);
			} catch (XmlException e) {
				Debug.LogError("not a view file: " + source + ": " + e.Message);
				return null;
			}
			return new ViewLoader(source).read(doc.DocumentElement);
		}

		// Sets the members named by e's attributes (no GameObject/Component references); for readView hooks.
		internal static void apply(object target, XmlElement e) {
			var v = new ViewLoader(string.IsNullOrEmpty(e.OwnerDocument?.BaseURI) ? "view" : e.OwnerDocument.BaseURI);
			foreach (XmlAttribute a in e.Attributes) v.set(target, a, true);
			if (v.refs.Count > 0) throw v.error("<" + e.Name + "> can't refer to objects");
		}

		Object read(XmlElement e) {
			if (e.Name == "GameObject") {
				root = readGameObject(e, null);
				foreach (var r in refs) setMember(r.target, r.member, resolve(r.type, r.value));
				return root;
			}
			Type t = findType(e.Name);
			if (t == null || !typeof(Object).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t))
				throw error("unknown asset type <" + e.Name + ">");
			var o = (Object)Object.create(t);
			foreach (XmlAttribute a in e.Attributes) set(o, a, true);
			if (refs.Count > 0) throw error("<" + e.Name + "> can't refer to objects");
			return o;
		}

		GameObject readGameObject(XmlElement e, GameObject parent) {
			string name = e.HasAttribute("name") ? e.GetAttribute("name") : "GameObject";
			GameObject go;
			if (parent == null) go = GameObject.createAsset(name);
			else {
				go = new GameObject(name);
				go.transform.parent = parent.transform;   // under an asset: an asset too
			}
			bool active = true;
			foreach (XmlAttribute a in e.Attributes) {
				if (a.Name == "name") continue;
				if (a.Name == "active") { active = (bool)convert(a.Value, typeof(bool), a); continue; }
				if (!set(go, a, false)) set(go.transform, a, true);
			}
			foreach (XmlNode n in e.ChildNodes) {
				if (!(n is XmlElement c)) continue;
				if (c.Name == "GameObject") readGameObject(c, go);
				else readComponent(c, go);
			}
			if (!active) go.SetActive(false);
			return go;
		}

		void readComponent(XmlElement e, GameObject go) {
			Type t = findType(e.Name);
			if (t == null || !typeof(Component).IsAssignableFrom(t) || t == typeof(Transform))
				throw error("unknown component type <" + e.Name + ">");
			Component c = go.AddComponent(t);
			foreach (XmlAttribute a in e.Attributes) set(c, a, true);
			MethodInfo hook = null;
			for (var x = t; hook == null && x != null; x = x.BaseType)
				hook = x.GetMethod("readView", members, null, new[] { typeof(XmlElement) }, null);
			if (hook != null) hook.Invoke(c, BindingFlags.DoNotWrapExceptions, null, new object[] { e }, null);
			else foreach (XmlNode n in e.ChildNodes)
				if (n is XmlElement) throw error("<" + e.Name + "> takes no nested elements");
		}

		// --- members ---
		// The field or settable property named by the attribute, base classes too: any visibility in the game's
		// classes (like the inspector's serialized fields), public ones (setter of any visibility) in the stand-ins.
		bool set(object target, XmlAttribute a, bool required) {
			MemberInfo m = null;
			Type mt = null;
			for (var t = target.GetType(); m == null && t != null; t = t.BaseType) {
				bool any = t.Assembly != typeof(Object).Assembly;
				var f = t.GetField(a.Name, members);
				if (f != null && !f.IsInitOnly && (any || f.IsPublic)) { m = f; mt = f.FieldType; break; }
				var p = t.GetProperty(a.Name, members);
				if (p != null && p.GetSetMethod(true) != null && (any || p.GetGetMethod() != null)) { m = p; mt = p.PropertyType; }
			}
			if (m == null) {
				if (required) throw error(target.GetType().Name + " has no member '" + a.Name + "'");
				return false;
			}
			Type et = mt.IsArray ? mt.GetElementType() : mt;
			if (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)) refs.Add((target, m, mt, a.Value));
			else setMember(target, m, convert(a.Value, mt, a));
			return true;
		}

		static void setMember(object target, MemberInfo m, object value) {
			if (m is FieldInfo f) f.SetValue(target, value);
			else ((PropertyInfo)m).SetValue(target, value);
		}

		object convert(string s, Type t, XmlAttribute a) {
			try {
				var inv = CultureInfo.InvariantCulture;
				if (t == typeof(string)) return s;
				if (t == typeof(int)) return int.Parse(s, inv);
				if (t == typeof(long)) return long.Parse(s, inv);
				if (t == typeof(float)) return float.Parse(s, inv);
				if (t == typeof(double)) return double.Parse(s, inv);
				if (t == typeof(bool)) return bool.Parse(s);
				if (t.IsEnum) return Enum.Parse(t, s);
				if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color)) {
					var p = Array.ConvertAll(s.Split(','), x => float.Parse(x, inv));
					if (t == typeof(Vector2) && p.Length == 2) return new Vector2(p[0], p[1]);
					if (t == typeof(Vector3) && (p.Length == 2 || p.Length == 3)) return new Vector3(p[0], p[1], p.Length > 2 ? p[2] : 0);
					if (t == typeof(Color) && (p.Length == 3 || p.Length == 4)) return new Color(p[0], p[1], p[2], p.Length > 3 ? p[3] : 1);
					throw new FormatException("wrong number of parts");
				}
				if (t == typeof(Shader)) return Shader.Find(s);
				if (t.IsArray) {
					var parts = s.Length == 0 ? new string[0] : s.Split(';');
					var arr = Array.CreateInstance(t.GetElementType(), parts.Length);
					for (int i = 0; i < parts.Length; i++) arr.SetValue(convert(parts[i], t.GetElementType(), a), i);
					return arr;
				}
			} catch (FormatException e) {
				throw error("bad value '" + s + "' for " + a.Name + " (" + t.Name + "): " + e.Message);
			} catch (ArgumentException e) {
				throw error("bad value '" + s + "' for " + a.Name + " (" + t.Name + "): " + e.Message);
			}
			throw error("can't set " + a.Name + " of type " + t.Name + " from a view");
		}

		// A path relative to the view root ("." = the root); Component types get that component of the object.
		object resolve(Type t, string value) {
			if (t.IsArray) {
				var parts = value.Length == 0 ? new string[0] : value.Split(';');
				var arr = Array.CreateInstance(t.GetElementType(), parts.Length);
				for (int i = 0; i < parts.Length; i++) arr.SetValue(resolve(t.GetElementType(), parts[i]), i);
				return arr;
			}
			if (value.Length == 0) return null;
			string path = value == "." ? "" : value.StartsWith("./") ? value.Substring(2) : value;
			Transform tr = path.Length == 0 ? root.transform : root.transform.Find(path);
			if (tr == null) throw error("no object '" + value + "' in the view");
			if (t == typeof(GameObject)) return tr.gameObject;
			foreach (var c in tr.gameObject.GetComponents<Component>()) if (t.IsInstanceOfType(c)) return c;
			throw error("'" + value + "' has no " + t.Name);
		}

		// Game types (global namespace, assembly "Game") first, then UnityEngine, then any loaded type of that name.
		static Type findType(string name) {
			if (types.TryGetValue(name, out var found)) return found;
			Assembly game = null;
			try { game = Assembly.Load(new AssemblyName("Game")); } catch (Exception) { }
			found = game?.GetType(name) ?? typeof(Object).Assembly.GetType("UnityEngine." + name);
			if (found == null)
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) {
					Type[] all;
					try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
					foreach (var t in all) if (t != null && t.Name == name && !t.IsNested) { found = t; break; }
					if (found != null) break;
				}
			if (found != null) types[name] = found;
			return found;
		}

		Exception error(string message) { return new FormatException("view " + source + ": " + message); }
	}
}
