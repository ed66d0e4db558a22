using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Front end of the loading chain. Bundles load through AssetBundleLoader (dependencies first) and
/// are cached per url; callbacks get the asset and instantiate it themselves.
/// </summary>
public class ResourceHelper {
	protected static Dictionary<string, ObjResource> objs = new Dictionary<string, ObjResource>();

	/// <summary>
	/// Queues bundle url on AssetBundleLoader, which calls cb(name, asset) once it and its
	/// dependencies have loaded. auto_clean is stored on the queue item; the last flag changes
	/// nothing here, as every load goes through the same cache.
	/// </summary>
	public static void Instantiate(string name, string url, onLoaded cb, bool auto_clean = false, bool cached = false) {
		AssetBundleLoader.prepare().load(name, url, cb, auto_clean);
	}

	/// <summary>
	/// One ObjResource per url, downloading Assets/Bundles/&lt;url&gt;.xml.
	/// </summary>
	public static ObjResource LoadObj(string name, string url) {
		if (!objs.ContainsKey(url)) {
			objs[url] = new ObjResource(name, ResourceLoader.getBasePath() + "/" + url + ".xml");
		}
		return objs[url];
	}

	/// <summary>
	/// Forgets the cached bundle of url and frees it; assets taken from it stay.
	/// </summary>
	public static void unloadObj(string url) {
		if (objs.ContainsKey(url)) {
			objs[url].clean();
			objs.Remove(url);
		}
	}

	/// <summary>
	/// Loads a raw audio file (url such as "music/name.mp3") and calls cb with the AudioClip.
	/// </summary>
	public static void LoadMp3(string name, string url, onLoaded cb, bool threeD = false, bool stream = false) {
		OggResource res = new OggResource(name, url, threeD, stream);
		res.onLoadeds.Add(cb);
	}
}
