using System.Xml.Serialization;

/// <summary>
/// The XML tables under Assets/Config, read with XmlSerializer: scalars are attributes, lists are
/// repeated child elements, and each root element is named after its class.
/// </summary>
namespace Schemas {

	// MonsterConfig.xml
	public class MonsterConfig {
		[XmlElement("monster")] public MonsterConfigMonster[] monster;
	}

	/// <summary>
	/// skillId2 and skillId3 are optional; their Specified flags tell whether they were given.
	/// </summary>
	public class MonsterConfigMonster {
		[XmlAttribute] public int id;
		[XmlAttribute] public string name;
		[XmlAttribute] public string model_name;
		[XmlAttribute] public int type;
		[XmlAttribute] public int hp;
		[XmlAttribute] public int atk;
		[XmlAttribute] public int skillId1;
		[XmlAttribute] public double atkDisX1;
		[XmlAttribute] public int atkRatio1;
		[XmlAttribute] public int skillId2;
		[XmlIgnore] public bool skillId2Specified;
		[XmlAttribute] public double atkDisX2;
		[XmlAttribute] public int atkRatio2;
		[XmlAttribute] public int skillId3;
		[XmlIgnore] public bool skillId3Specified;
		[XmlAttribute] public double atkDisX3;
		[XmlAttribute] public int atkRatio3;
	}

	// NpcConfig.xml
	public class NpcConfig {
		[XmlElement("npc")] public NpcConfigNpc[] npc;
	}

	public class NpcConfigNpc {
		[XmlAttribute] public int id;
		[XmlAttribute] public string name;
		[XmlAttribute] public string model_name;
		[XmlAttribute] public int npc_type;
	}

	// TollgateConfig.xml
	public class TollgateConfig {
		[XmlElement("tollgate")] public TollgateConfigTollgate[] tollgate;
	}

	public class TollgateConfigTollgate {
		[XmlAttribute] public string id;
		[XmlElement("stage")] public TollgateConfigTollgateStage[] stage;
	}

	public class TollgateConfigTollgateStage {
		[XmlAttribute] public int id;
		[XmlElement("nextId")] public TollgateConfigTollgateStageNextId[] nextId;
	}

	/// <summary>
	/// id 0 marks the last stage.
	/// </summary>
	public class TollgateConfigTollgateStageNextId {
		[XmlAttribute] public int id;
	}

	// SceneConfig.xml
	public class SceneConfig {
		[XmlElement("scene")] public SceneConfigScene[] scene;
	}

	public class SceneConfigScene {
		[XmlAttribute] public string id;
		[XmlAttribute] public int copy_group;
	}

	// CopyConfig.xml
	public class CopyConfig {
		[XmlElement("copy")] public CopyConfigCopy[] copy;
	}

	public class CopyConfigCopy {
		[XmlAttribute] public int id;
		[XmlAttribute] public int group_id;
		[XmlAttribute] public int list_num;
		[XmlAttribute] public string name;
		[XmlAttribute] public int next_copy;
	}

	// map/<stage id>.xml
	public class SceneMap {
		[XmlAttribute] public string id;
		[XmlAttribute] public string model;
		[XmlAttribute] public int row;
		[XmlAttribute] public int col;
		[XmlAttribute] public string tiles;
		[XmlAttribute] public float entry_x;
		[XmlAttribute] public float entry_y;
		[XmlAttribute] public float entry_z;
		[XmlAttribute] public float copy_out_x;
		[XmlAttribute] public float copy_out_y;
		[XmlAttribute] public float copy_out_z;
		[XmlElement("monster")] public SceneMapMonster[] monster;
		[XmlElement("npc")] public SceneMapNpc[] npc;
	}

	/// <summary>
	/// One spawn entry of a map. appear_params is read by Config.fromStromgToParams.
	/// </summary>
	public class SceneMapMonster {
		[XmlAttribute] public string id;
		[XmlAttribute] public int idx;
		[XmlAttribute] public int prevIdx;
		[XmlAttribute] public int count;
		[XmlAttribute] public float delay;
		[XmlAttribute] public float x;
		[XmlAttribute] public float y;
		[XmlAttribute] public float z;
		[XmlAttribute] public int appear_mode;
		[XmlAttribute] public float appear_mode_in_range_x;
		[XmlAttribute] public float appear_mode_in_range_z;
		[XmlAttribute] public int appear_mode_one_by_one_reset;
		[XmlAttribute] public MonsterAppearTriggerMode appear_battle_trigger_mode;
		[XmlAttribute] public float appear_battle_trigger_in_range_x;
		[XmlAttribute] public float appear_battle_trigger_in_range_z;
		[XmlAttribute] public string appear_mono;
		[XmlAttribute] public string appear_params;
		[XmlAttribute] public string appear_play_MusicControl;
		[XmlAttribute] public string appear_play_movie;
	}

	public class SceneMapNpc {
		[XmlAttribute] public string id;
		[XmlAttribute] public float x;
		[XmlAttribute] public float y;
		[XmlAttribute] public float z;
		[XmlAttribute] public float eular_x;
		[XmlAttribute] public float eular_y;
		[XmlAttribute] public float eular_z;
	}

	// InitConfig.xml: the careers (playable characters)
	public class InitConfig {
		[XmlElement("career")] public InitConfigCareer[] career;
	}

	public class InitConfigCareer {
		[XmlAttribute] public int id;
		[XmlAttribute] public int hp;
		[XmlAttribute] public int mpMax;
		[XmlAttribute] public int atk;
		[XmlAttribute] public string icon_name;
		[XmlAttribute] public string model_name;
	}

	// ItemConfig.xml
	public class ItemConfig {
		[XmlElement("item")] public ItemConfigItem[] item;
	}

	/// <summary>
	/// type is an ItemType number.
	/// </summary>
	public class ItemConfigItem {
		[XmlAttribute] public int type;
		[XmlAttribute] public int gold;
		[XmlAttribute] public string name;
		[XmlAttribute] public string remark;
		[XmlAttribute] public int value;
	}

	// EquipConfig.xml
	public class EquipConfig {
		[XmlElement("equip")] public EquipConfigEquip[] equip;
	}

	/// <summary>
	/// career 0 is gear for every career.
	/// </summary>
	public class EquipConfigEquip {
		[XmlAttribute] public string id;
		[XmlAttribute] public int career;
		[XmlAttribute] public int gold;
		[XmlAttribute] public string name;
		[XmlAttribute] public string remark;
		[XmlAttribute] public int type;
		[XmlAttribute] public int value;
	}

	// SkillLevelConfig.xml
	public class SkillConfig {
		[XmlElement("skillsLvConfig")] public SkillConfigSkillsLvConfig[] skillsLvConfig;
	}

	/// <summary>
	/// A skill at a level. Both step lists are null when the file has none.
	/// </summary>
	public class SkillConfigSkillsLvConfig {
		[XmlAttribute] public string skillId;
		[XmlAttribute] public int level;
		[XmlAttribute] public double damageRatio;
		[XmlAttribute] public float baseDamage;
		[XmlElement("continuousSkill")] public SkillConfigSkillsLvConfigSkill[] continuousSkill;
		[XmlElement("hurtTriggerSkill")] public SkillConfigSkillsLvConfigSkill[] hurtTriggerSkill;
	}

	/// <summary>
	/// One step: its mp cost, its shared cooldown in milliseconds and the skill.xml id it plays.
	/// </summary>
	public class SkillConfigSkillsLvConfigSkill {
		[XmlAttribute] public int mp;
		[XmlAttribute] public int publicCd;
		[XmlAttribute] public string resourceId;
	}

	// resourceVersion.xml and effect.xml
	public class resourceVersion {
		[XmlElement("filter")] public resourceVersionFilter[] filter;
	}

	/// <summary>
	/// A bundle url and the ';'-separated urls it needs first (shader names for "_mat" entries).
	/// </summary>
	public class resourceVersionFilter {
		[XmlAttribute] public string url;
		[XmlAttribute] public string require;
	}
}
