// Stand-in for Unity 4's AssetBundle and AssetBundleCreateRequest (UnityEngine): a bundle is a view file whose
// object is the main asset.
using System;

namespace UnityEngine {
	public class AssetBundle : Object {
		Object main;

		internal AssetBundle() { }

		public Object mainAsset { get { return main; } }
		public Object[] LoadAll() { return main == null ? new Object[0] : new[] { main }; }

		// With true the loaded assets are destroyed too (copies already instantiated stay).
		public void Unload(bool unloadAllLoadedObjects) {
			if (unloadAllLoadedObjects && main != null) DestroyImmediate(main);
			main = null;
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) {
			return new AssetBundleCreateRequest { assetBundle = fromBytes(binary, "memory") };
		}

		// null (and an error logged) when the bytes are no view file
		internal static AssetBundle fromBytes(byte[] bytes, string source) {
			Object o = ViewLoader.parse(bytes, source);
			return o == null ? null : new AssetBundle { main = o, objName = o.name };
		}
	}

	// Done at once.
	public class AssetBundleCreateRequest : YieldInstruction {
		public bool isDone { get { return true; } }
		public AssetBundle assetBundle { get; internal set; }
	}
}
