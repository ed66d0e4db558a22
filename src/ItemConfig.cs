using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// The item table, Assets/Config/ItemConfig.xml, read on first use.
/// </summary>
public class ItemConfig {
	protected static ItemConfig instance;
	protected Schemas.ItemConfig config;

	public static ItemConfig getInstance() {
		if (instance == null) {
			instance = new ItemConfig();
			XmlDocument doc = Config.getLocalXmlDoc("/ItemConfig.xml");
			MemoryStream ms = new MemoryStream(Config.StringToUTF8ByteArray(Config.ConvertXmlToString(doc)));
			instance.config = new XmlSerializer(typeof(Schemas.ItemConfig)).Deserialize(ms) as Schemas.ItemConfig;
		}
		return instance;
	}

	/// <summary>
	/// In file order, which is the order of the shop and HUD slots.
	/// </summary>
	public Schemas.ItemConfigItem[] getAll() {
		return config.item;
	}

	/// <summary>
	/// type is an ItemType number; null when no item has it.
	/// </summary>
	public Schemas.ItemConfigItem findByType(int type) {
		return System.Array.Find(config.item, delegate(Schemas.ItemConfigItem obj) {
			return obj.type == type;
		});
	}
}
