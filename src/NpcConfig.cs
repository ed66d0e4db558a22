/*
 * Loads NPC definitions from an XML document into the shared static config through XmlSerializer,
 * then serves lookups by id, writes the data back to a file and builds NPC scene objects. The
 * fromXml method, reached through loadFromLocal, must run before findById, getAll, serialize or
 * createNpc, because all of them read config. The xsd field is captured while loading and reused
 * when writing.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using Schemas;
using System.Text;

public class NpcConfig
{
	public static string xsd = string.Empty;
	public static Schemas.NpcConfig config;

    public static void loadFromLocal()
	{
		XmlDocument doc = Config.getLocalXmlDoc("/NpcConfig.xml");

		fromXml(doc);
	}

	public static void loadFromRemote()
	{

	}

	public static void fromXml(XmlDocument doc)
	{
		MemoryStream ms = new MemoryStream(Config.StringToUTF8ByteArray(Config.ConvertXmlToString(doc)));

		System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(Schemas.NpcConfig));
		// The root element must be named NpcConfig, or SelectSingleNode returns null and this line
		// throws. The schema location is preferred, then the xmlns:xsd value; if neither is
		// present, xsd keeps its previous value.
		if(doc.SelectSingleNode("NpcConfig").Attributes.GetNamedItem("xsi:noNamespaceSchemaLocation") != null)
		{
			xsd = doc.SelectSingleNode("NpcConfig").Attributes.GetNamedItem("xsi:noNamespaceSchemaLocation").Value;
		}
		else if(doc.SelectSingleNode("NpcConfig").Attributes.GetNamedItem("xmlns:xsd") != null)
		{
			xsd = doc.SelectSingleNode("NpcConfig").Attributes.GetNamedItem("xmlns:xsd").Value;
		}
		config = xs.Deserialize(ms) as Schemas.NpcConfig;
	}

	public static NpcConfigNpc findById(string id)
	{
		return System.Array.Find(config.npc, delegate(NpcConfigNpc obj)
		                         {
			// The stored id is turned into text before comparing, so the argument must match that
			// text exactly; Array.Find returns null when nothing matches.
			return (obj.id.ToString() == id);
		});
	}

	public static NpcConfigNpc[] getAll()
	{
		// The array itself is returned, so changes made by callers alter the loaded config.
		return config.npc;
	}

	public static void serialize(string filename)
	{
		// FileMode.Create overwrites any existing file with this name.
		Stream s = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.Read);

		System.Text.Encoding encoding = new System.Text.UTF8Encoding(false);
		System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
		settings.Indent = true;
		settings.Encoding = encoding;

		XmlWriter writer = XmlWriter.Create(s, settings);
		
		// The xsd prefix is bound to the value captured in fromXml, so a loaded file keeps that
		// declaration when written back.
		System.Xml.Serialization.XmlSerializerNamespaces ns = new System.Xml.Serialization.XmlSerializerNamespaces(
			new XmlQualifiedName[] {
			new XmlQualifiedName("xsd", xsd),
			new XmlQualifiedName("xsi", "http://www.w3.org/2001/XMLSchema-instance")
		});
		System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(Schemas.NpcConfig));
		xs.Serialize(writer, config, ns);

		// The writer is closed before the stream so that its buffered output reaches the file.
		writer.Close();
		s.Close();
	}

	/// <summary>
	/// 创建Npc
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static GameObject createNpc(string id, onLoaded cb)
	{
		// This local shadows the static config field; from here on, config means the single NPC
		// entry.
		Schemas.NpcConfigNpc config = NpcConfig.findById(id);
		if (config == null)
		{
			throw new System.Exception("不存在该NPC:" + id);
		}
		
		// All NPCs share one parent object named _Npc, which is created on first use.
		if (GameObject.Find("_Npc") == null)
		{
			new GameObject("_Npc");
		}

		// The shell object comes from the Npc/npc resource and takes the NPC's name; the model is
		// added later as its child.
		GameObject npc_cover = Object.Instantiate(Resources.Load("Npc/npc")) as GameObject;
		npc_cover.transform.name = config.name;
		npc_cover.transform.parent = GameObject.Find("_Npc").transform;
		npc_cover.transform.localPosition = Vector3.zero;
		npc_cover.transform.localEulerAngles = Vector3.zero;
		npc_cover.transform.localScale = Vector3.one;

		// The body is attached only inside this callback, so callers should wait for cb rather
		// than rely on the returned shell having a body.
		ResourceHelper.Instantiate("npc/"+config.model_name, "npc/"+config.model_name, delegate (string name, Object res) {
			GameObject body = Object.Instantiate(res) as GameObject;
			body.transform.name = "body";
			body.transform.parent = npc_cover.transform;
			body.transform.localScale = Vector3.one;
			body.transform.localPosition = Vector3.zero;
			body.transform.localEulerAngles = new Vector3(0, 0, 0);

			// cb receives the name passed back by the loader together with the shell, not the
			// body.
			cb(name, npc_cover);
		}, true, false);

		return npc_cover;
	}
}
