using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// The career (playable character) table, Assets/Config/InitConfig.xml, read on first use.
/// </summary>
public class CareerFoundConfigData {
	protected static CareerFoundConfigData instance;
	protected Schemas.InitConfig config;

	public static CareerFoundConfigData getInstance() {
		if (instance == null) {
			instance = new CareerFoundConfigData();
			XmlDocument doc = Config.getLocalXmlDoc("/InitConfig.xml");
			MemoryStream ms = new MemoryStream(Config.StringToUTF8ByteArray(Config.ConvertXmlToString(doc)));
			instance.config = new XmlSerializer(typeof(Schemas.InitConfig)).Deserialize(ms) as Schemas.InitConfig;
		}
		return instance;
	}

	/// <summary>
	/// Null for an unknown id.
	/// </summary>
	public Schemas.InitConfigCareer getCareerConfigByID(int id) {
		return System.Array.Find(config.career, delegate(Schemas.InitConfigCareer obj) {
			return obj.id == id;
		});
	}

	/// <summary>
	/// Every career in file order, which is the order of the selection slots.
	/// </summary>
	public Schemas.InitConfigCareer[] getCareerConfig() {
		return config.career;
	}
}
