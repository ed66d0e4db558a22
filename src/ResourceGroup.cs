using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of bundles loaded together, e.g. before a scene change.
/// </summary>
public class ResourceGroup {
	protected List<string> names = new List<string>();
	protected List<string> urls = new List<string>();

	public void addItem(string name, string url) {
		names.Add(name);
		urls.Add(url);
	}

	/// <summary>
	/// Loads every item; progress runs as each one comes back, and finish once all have (at once
	/// for an empty group).
	/// </summary>
	public void loadAll(onResourceGroupLoadFinish finish = null, onResourceGroupLoadProgress progress = null) {
		int total = urls.Count;
		int loaded = 0;
		if (total == 0 && finish != null) {
			finish();
		}
		for (int i = 0; i < total; i++) {
			ResourceHelper.Instantiate(names[i], urls[i], delegate(string name, Object obj) {
				loaded++;
				if (progress != null)
					progress(loaded, total, name);
				if (loaded == total && finish != null)
					finish();
			});
		}
	}

	public void unload() {
		foreach (string url in urls) {
			ResourceHelper.unloadObj(url);
		}
	}
}
