using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

/// <summary>
/// Settings, the save file and the helpers that read the XML tables.
/// </summary>
public class Config {
	public static string version = "1.0";
	public static string error_msg = string.Empty;
	public static bool music = true;
	public static bool sound = true;

	/// <summary>
	/// path starts with "/" and is read from Assets/Config, e.g. "/map/1.xml".
	/// </summary>
	public static XmlDocument getLocalXmlDoc(string path) {
		XmlDocument doc = new XmlDocument();
		doc.Load(Application.dataPath + "/Config" + path);
		return doc;
	}

	public static string ConvertXmlToString(XmlDocument doc) {
		return doc.OuterXml;
	}

	public static byte[] StringToUTF8ByteArray(string s) {
		return new UTF8Encoding().GetBytes(s);
	}

	/// <summary>
	/// Full type names such as "System.Single" or "UnityEngine.Vector3".
	/// </summary>
	public static Type findType(string typeName) {
		Type type = Type.GetType(typeName);
		if (type == null)
			type = typeof(Vector3).Assembly.GetType(typeName);
		return type;
	}

	/// <summary>
	/// A Vector3 is "x,y,z" (Unity's "(x, y, z)" is read too); other values go through Convert.
	/// </summary>
	public static object stringToObject(Type type, string text) {
		if (type == typeof(Vector3)) {
			string[] v = text.Trim('(', ')').Split(',');
			return new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture),
			                   float.Parse(v[1], CultureInfo.InvariantCulture),
			                   float.Parse(v[2], CultureInfo.InvariantCulture));
		}
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	public static string objectToString(object value) {
		if (value is Vector3) {
			Vector3 v = (Vector3)value;
			return v.x.ToString(CultureInfo.InvariantCulture) + "," + v.y.ToString(CultureInfo.InvariantCulture) + "," + v.z.ToString(CultureInfo.InvariantCulture);
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// appear_params is "key=Type||value" pairs joined by ';', e.g.
	/// "delay=System.Single||1.5;up=System.Boolean||true"; an empty string gives no params.
	/// </summary>
	public static Dictionary<string, object> fromStromgToParams(string text) {
		Dictionary<string, object> dictParams = new Dictionary<string, object>();
		if (string.IsNullOrEmpty(text))
			return dictParams;
		foreach (string pair in text.Split(';')) {
			int eq = pair.IndexOf('=');
			string[] c_params = pair.Substring(eq + 1).Split(new string[] { "||" }, StringSplitOptions.None);
			dictParams[pair.Substring(0, eq)] = stringToObject(findType(c_params[0]), c_params[1]);
		}
		return dictParams;
	}

	/// <summary>
	/// Fills Bag, the settings and the used activation code from the save. Items are saved as
	/// "type,count" and equipment as "id,equip,equip_vocation,qianghua".
	/// </summary>
	public static void loadFile() {
		GameDataManager.instance.load();
		GameData data = GameDataManager.instance.gameData;

		Bag.init();
		Bag.gold = data.gold;
		Bag.open_careers = data.open_careers;
		foreach (string s in data.items) {
			string[] v = s.Split(',');
			Bag.updateCount((ItemType)int.Parse(v[0]), int.Parse(v[1]));
		}
		foreach (string s in data.equips) {
			string[] v = s.Split(',');
			Bag.setEquipBuyed(v[0]);
			Bag.setEquipEquiped(v[0], bool.Parse(v[1]), int.Parse(v[2]), int.Parse(v[3]));
		}
		music = data.music;
		sound = data.sound;
		ActivateCode.lastCode = data.code;
	}

	public static void saveFile() {
		GameData data = GameDataManager.instance.gameData;

		data.gold = Bag.gold;
		data.open_careers = Bag.open_careers;
		data.items.Clear();
		foreach (Item item in Bag.getAll()) {
			data.items.Add((int)item.type + "," + item.count);
		}
		data.equips.Clear();
		foreach (Equip equip in Bag.getAllEquips()) {
			data.equips.Add(equip.id + "," + equip.equip + "," + equip.equip_vocation + "," + equip.qianghua);
		}
		data.music = music;
		data.sound = sound;
		data.code = ActivateCode.lastCode;

		GameDataManager.instance.Save();
	}
}
