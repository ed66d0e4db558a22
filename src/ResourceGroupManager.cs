using System.Collections.Generic;

/// <summary>
/// Named preload groups ("player", "effect", "arena").
/// </summary>
public class ResourceGroupManager {
	protected static ResourceGroupManager instance;
	protected Dictionary<string, ResourceGroup> groups = new Dictionary<string, ResourceGroup>();

	public static ResourceGroupManager getInstance() {
		if (instance == null)
			instance = new ResourceGroupManager();
		return instance;
	}

	/// <summary>
	/// Always a new, empty group; one with the same name is replaced.
	/// </summary>
	public ResourceGroup createGroup(string name) {
		ResourceGroup group = new ResourceGroup();
		groups[name] = group;
		return group;
	}

	/// <summary>
	/// Unknown names are ignored. With unload the group's bundles are freed as well.
	/// </summary>
	public void removeGroup(string name, bool unload = false) {
		if (groups.ContainsKey(name)) {
			if (unload)
				groups[name].unload();
			groups.Remove(name);
		}
	}
}
