using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// The bundle table (Assets/Config/resourceVersion.xml) and the weather effect list
/// (Assets/Config/effect.xml).
/// </summary>
public class ResourceConfig {
	public static Schemas.resourceVersion effectConfig;
	protected static List<Schemas.resourceVersionFilter> resources = new List<Schemas.resourceVersionFilter>();

	// The url folders that each flag of loadFromLocal stands for, in order.
	static string[][] kinds = {
		new string[] { "panel", "prefab" },
		new string[] { "player" },
		new string[] { "monster", "npc" },
		new string[] { "effect" },
		new string[] { "stages" },
		new string[] { "music" },
	};

	/// <summary>
	/// The flags choose which entries of the bundle table are kept, by the url's first folder:
	/// panels and UI prefabs, players, monsters and npcs, effects, stages, music. Entries in other
	/// folders (dependencies) are always kept. The effects flag also loads effectConfig.
	/// </summary>
	public static void loadFromLocal(bool panel, bool player, bool monster, bool effect, bool stage, bool music) {
		bool[] flags = { panel, player, monster, effect, stage, music };
		resources.Clear();
		foreach (Schemas.resourceVersionFilter filter in read("/resourceVersion.xml").filter) {
			string folder = filter.url.Split('/')[0];
			int kind = System.Array.FindIndex(kinds, delegate(string[] k) {
				return System.Array.IndexOf(k, folder) >= 0;
			});
			if (kind < 0 || flags[kind])
				resources.Add(filter);
		}
		effectConfig = null;
		if (effect)
			effectConfig = read("/effect.xml");
	}

	static Schemas.resourceVersion read(string path) {
		XmlDocument doc = Config.getLocalXmlDoc(path);
		MemoryStream ms = new MemoryStream(Config.StringToUTF8ByteArray(Config.ConvertXmlToString(doc)));
		return new XmlSerializer(typeof(Schemas.resourceVersion)).Deserialize(ms) as Schemas.resourceVersion;
	}

	/// <summary>
	/// Null when url is not in the table.
	/// </summary>
	public static Schemas.resourceVersionFilter findResource(string url) {
		return resources.Find(delegate(Schemas.resourceVersionFilter obj) {
			return obj.url == url;
		});
	}
}
