/*
 * Holds the monster table as static state. loadFromLocal and fromXml deserialize MonsterConfig.xml
 * into config; findById and getAll read from it, and serialize writes it back with the schema
 * reference captured at load. createMonster builds a named shell under a shared "_Monster" root at
 * once, and attaches the model as its "body" child when the asynchronous load returns. config must
 * be loaded before any lookup.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;

using Schemas;

public class MonsterConfig
{
	public static string xsd = string.Empty;
	public static Schemas.MonsterConfig config;
	public static void loadFromLocal ()
	{
		XmlDocument doc = Config.getLocalXmlDoc("/MonsterConfig.xml");
		fromXml (doc);
	}

	public static void loadFromRemote ()
	{

	}
	
	public static void fromXml (XmlDocument doc)
	{
		// The document is turned back into a string and then UTF-8 bytes so XmlSerializer can read
		// it from a stream.
		MemoryStream ms = new MemoryStream (Config.StringToUTF8ByteArray (Config.ConvertXmlToString (doc)));

		XmlSerializer deserializer = new XmlSerializer (typeof(Schemas.MonsterConfig));
		
		// Prefers xsi:noNamespaceSchemaLocation, then xmlns:xsd; when neither is present, xsd
		// keeps its earlier value.
		if (doc.SelectSingleNode ("MonsterConfig").Attributes.GetNamedItem ("xsi:noNamespaceSchemaLocation") != null) {
			xsd = doc.SelectSingleNode ("MonsterConfig").Attributes.GetNamedItem ("xsi:noNamespaceSchemaLocation").Value;
		} else if (doc.SelectSingleNode ("MonsterConfig").Attributes.GetNamedItem ("xmlns:xsd") != null) {
			xsd = doc.SelectSingleNode ("MonsterConfig").Attributes.GetNamedItem ("xmlns:xsd").Value;
		}
		config = deserializer.Deserialize (ms) as Schemas.MonsterConfig;
	}
	
	public static MonsterConfigMonster findById (string id)
	{
		// Ids are compared as strings, e.g. numeric id 101 matches "101"; with no match Array.Find
		// returns null.
		return Array.Find<MonsterConfigMonster>(MonsterConfig.config.monster, delegate(Schemas.MonsterConfigMonster obj)
		                                              {
			return obj.id.ToString () == id;
		});
	}

	public static MonsterConfigMonster[] getAll()
	{
		return MonsterConfig.config.monster;
	}

	public static void serialize (string filename)
	{
		Stream fs = new FileStream (filename, FileMode.Create, FileAccess.Write, FileShare.Read);
		Encoding utf8 = new UTF8Encoding (false);
		XmlWriterSettings settings = new XmlWriterSettings ();
		settings.Indent = true;
		settings.Encoding = utf8;
		XmlWriter writer = XmlWriter.Create (fs, settings);

		// The saved xsd value is reused as the xsd namespace so the written file keeps the schema
		// reference it was loaded with.
		XmlSerializerNamespaces ns = new XmlSerializerNamespaces (new XmlQualifiedName[] {
			new XmlQualifiedName ("xsd", xsd),
			new XmlQualifiedName ("xsi", "http://www.w3.org/2001/XMLSchema-instance")}
		);
		XmlSerializer serializer = new XmlSerializer (typeof(Schemas.MonsterConfig));
		serializer.Serialize (writer, config, ns);
		writer.Close ();
		fs.Close ();
	}

	public static GameObject createMonster(string id, onLoaded cb)
	{
		Schemas.MonsterConfigMonster mcm = findById(id);
		if(GameObject.Find("_Monster") == null) {
			new GameObject("_Monster");
		}
		
		GameObject monster_cover = UnityEngine.Object.Instantiate(Resources.Load("Monster/monster")) as GameObject;
		// E.g. id "7" with name "Bat" gives "[7]Bat".
		monster_cover.transform.name = "[" + id + "]" + mcm.name;
		monster_cover.transform.parent = GameObject.Find("_Monster").transform;
		monster_cover.transform.localPosition = Vector3.zero;
		monster_cover.transform.localEulerAngles = Vector3.zero;
		monster_cover.transform.localScale = Vector3.one;

		// The model arrives through a callback, so the returned shell may still lack its body;
		// code that needs the model should wait for cb. GroundUpAppearBehaviour finds this "body"
		// child by name.
		ResourceHelper.Instantiate("monster/" + mcm.model_name + "_monster", "monster/" + mcm.model_name + "_monster", (name, res) => {
			GameObject body = UnityEngine.Object.Instantiate(res) as GameObject;
			body.transform.name = "body";
			body.transform.parent = monster_cover.transform;
			body.transform.localScale = Vector3.one;
			body.transform.localPosition = Vector3.zero;
			body.transform.localEulerAngles = new Vector3(0, 0, 0);
			foreach(MeshRenderer mr in body.transform.GetComponentsInChildren<MeshRenderer>()) {
				mr.material.shader = Shader.Find("Custom/Normal Mapping");
                // Reading .material gives each renderer its own material instance, and _LandY
                // takes the body's world height at attach time.
                mr.material.SetFloat("_LandY", body.transform.position.y);
			}
			foreach(SkinnedMeshRenderer smr in body.transform.GetComponentsInChildren<SkinnedMeshRenderer>()) {
				smr.material.shader = Shader.Find("Custom/Normal Mapping");
                smr.material.SetFloat("_LandY", body.transform.position.y);
			}
			cb(name, monster_cover);
		});
		return monster_cover;
	}
}
