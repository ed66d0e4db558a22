// Stand-in for Unity 4's Resources (UnityEngine): Load("a/b") reads <dataPath>/Resources/a/b.xml (a view file)
// or finds a/b.png (a blank Texture2D named b). The same path gives the same object until it is destroyed or
// UnloadUnusedAssets runs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Resources {
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) {
			string file = Path.Combine(Application.dataPath, "Resources", path);
			if (loaded.TryGetValue(file, out var o) && o != null) return o;
			if (File.Exists(file + ".xml")) o = ViewLoader.loadFile(file + ".xml");
			else if (File.Exists(file + ".png")) o = new Texture2D { objName = Path.GetFileName(path) };
			else return null;
			loaded[file] = o;
			return o;
		}

		// Like Unity, a component type gives that component of a loaded GameObject.
		public static Object Load(string path, Type systemTypeInstance) {
			Object o = Load(path);
			if (o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance)) {
				foreach (var c in g.GetComponents<Component>()) if (systemTypeInstance.IsInstanceOfType(c)) return c;
				return null;
			}
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		public static void UnloadUnusedAssets() { loaded.Clear(); }
	}
}
