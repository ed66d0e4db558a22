using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One download. load() starts it and hands it to ResourceLoader, which calls implement() once the
/// download is done; subclasses parse the result there and notify the waiting callbacks.
/// </summary>
public class Resource {
	public string name;
	public string url;
	public WWW www;
	public ResourceStatus status = ResourceStatus.RS_INIT;
	public List<onLoaded> onLoadeds = new List<onLoaded>();

	public Resource() { }

	public Resource(string name, string url) {
		this.name = name;
		this.url = url;
	}

	public void load() {
		www = getWWW();
		status = ResourceStatus.RS_LOADING;
		ResourceLoader.getInstance().add(this);
	}

	protected virtual WWW getWWW() {
		return new WWW(url);
	}

	/// <summary>
	/// True once the download is done; subclasses parse only then.
	/// </summary>
	public virtual bool implement() {
		if (www.isDone) {
			status = ResourceStatus.RS_LOADED;
			return true;
		}
		return false;
	}

	public virtual void notifyLoaded(onLoaded cb) {
		cb(name, null);
	}

	public virtual void clean() {
		www.Dispose();
		www = null;
	}
}
