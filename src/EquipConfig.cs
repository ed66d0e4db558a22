using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// The equipment table, Assets/Config/EquipConfig.xml, read on first use.
/// </summary>
public class EquipConfig {
	protected static EquipConfig instance;
	protected Schemas.EquipConfig config;

	public static EquipConfig getInstance() {
		if (instance == null) {
			instance = new EquipConfig();
			XmlDocument doc = Config.getLocalXmlDoc("/EquipConfig.xml");
			MemoryStream ms = new MemoryStream(Config.StringToUTF8ByteArray(Config.ConvertXmlToString(doc)));
			instance.config = new XmlSerializer(typeof(Schemas.EquipConfig)).Deserialize(ms) as Schemas.EquipConfig;
		}
		return instance;
	}

	/// <summary>
	/// Row ids are text, so id is compared in its text form; null when none matches.
	/// </summary>
	public Schemas.EquipConfigEquip findById(int id) {
		return System.Array.Find(config.equip, delegate(Schemas.EquipConfigEquip obj) {
			return obj.id == id.ToString();
		});
	}

	/// <summary>
	/// The gear a career can use: its own and the shared career-0 gear, in file order (the shop
	/// slots).
	/// </summary>
	public Schemas.EquipConfigEquip[] findByCareer(int career) {
		return System.Array.FindAll(config.equip, delegate(Schemas.EquipConfigEquip obj) {
			return obj.career == career || obj.career == 0;
		});
	}
}
