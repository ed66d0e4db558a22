using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// The skill level table, Assets/Config/SkillLevelConfig.xml, read on first use.
/// </summary>
public class SkillDataConfig {
	protected static SkillDataConfig instance;
	protected Schemas.SkillConfig config;

	public static SkillDataConfig getInstance() {
		if (instance == null) {
			instance = new SkillDataConfig();
			XmlDocument doc = Config.getLocalXmlDoc("/SkillLevelConfig.xml");
			MemoryStream ms = new MemoryStream(Config.StringToUTF8ByteArray(Config.ConvertXmlToString(doc)));
			instance.config = new XmlSerializer(typeof(Schemas.SkillConfig)).Deserialize(ms) as Schemas.SkillConfig;
		}
		return instance;
	}

	/// <summary>
	/// skillId is (100 + career) and a two-digit key slot, e.g. "10100"; null when the table has no
	/// such skill at that level.
	/// </summary>
	public Schemas.SkillConfigSkillsLvConfig findBySkillId(string skillId, int level) {
		return System.Array.Find(config.skillsLvConfig, delegate(Schemas.SkillConfigSkillsLvConfig obj) {
			return obj.skillId == skillId && obj.level == level;
		});
	}
}
