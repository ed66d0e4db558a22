using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the resources whose downloads are running. loadAll is called every frame (by
/// AssetBundleLoader, UIContainer and ShopPanel).
/// </summary>
public class ResourceLoader {
	protected static ResourceLoader instance;
	protected List<Resource> resources = new List<Resource>();

	public static ResourceLoader getInstance() {
		if (instance == null)
			instance = new ResourceLoader();
		return instance;
	}

	/// <summary>
	/// Bundles (view files) are Assets/Bundles/&lt;url&gt;.xml.
	/// </summary>
	public static string getBasePath() {
		return "file://" + Application.dataPath + "/Bundles";
	}

	/// <summary>
	/// Raw files such as music are Assets/Raw/&lt;url&gt;.
	/// </summary>
	public static string getRawBasePath() {
		return "file://" + Application.dataPath + "/Raw";
	}

	public void add(Resource res) {
		resources.Add(res);
	}

	/// <summary>
	/// Calls implement on each resource and drops it once implement returns true (its download is
	/// done). Works on a copy, since callbacks may start new loads.
	/// </summary>
	public void loadAll() {
		foreach (Resource res in resources.ToArray()) {
			if (res.implement()) {
				resources.Remove(res);
			}
		}
	}

	/// <summary>
	/// Drops every pending resource; their callbacks never run.
	/// </summary>
	public void removeAll() {
		resources.Clear();
	}
}
