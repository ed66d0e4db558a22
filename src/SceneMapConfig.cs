/*
 * Keeps a list of scene maps that share one static store, each loaded from its own XML file. The
 * fromXml method replaces any entry with the same id, so maps added through it stay unique by id.
 * The loadFromLocal method reads stage ids from TollgateConfig, which must therefore be loaded
 * first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Schemas;
using System.Text;

public class SceneMapConfig
{
	public static string xsd = string.Empty;
	public static List<SceneMap> scenes = new List<SceneMap>();

	public static SceneMap loadFromDisk(string filename)
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(filename);

		return fromXml(doc);
	}

	public static void loadFromLocal()
	{
		// This reads TollgateConfig.config, which throws if that config has not been loaded yet.
		TollgateConfigTollgate[] tollgates = TollgateConfig.getAll();

		foreach(TollgateConfigTollgate tollgate in tollgates)
		{
			foreach(TollgateConfigTollgateStage stage in tollgate.stage)
			{
				try
				{
					// The path comes from the stage id; for example, stage 3 gives /map/3.xml.
					XmlDocument doc = Config.getLocalXmlDoc("/map/"+stage.id+".xml");
					fromXml(doc);
				}
				catch(System.Exception e)
				{
					// A missing or invalid map is only logged, so loading goes on with the
					// remaining stages.
					Debug.Log(e.ToString());
				}
			}
		}
	}
	
	public static void loadFromRemote()
	{
		
	}
	
	public static SceneMap fromXml(XmlDocument doc)
	{
		MemoryStream ms = new MemoryStream(Config.StringToUTF8ByteArray(Config.ConvertXmlToString(doc)));
		
		System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(Schemas.SceneMap));
		SceneMap scene = xs.Deserialize(ms) as Schemas.SceneMap;

		// The old entry is removed before the new one is added, so reloading a map replaces it.
		SceneMap oldscene = findById(scene.id);
		if (oldscene != null)
		{
			scenes.Remove(oldscene);
		}
		scenes.Add(scene);

		return scene;
	}

	public static SceneMap findById(string id)
	{
		return scenes.Find(delegate(SceneMap obj) {
			return (obj.id == id);
		});
	}
	
	public static void serialize(string id, string filename)
	{
		SceneMap scene = findById(id);
		// An unknown id returns without creating or touching the file.
		if (scene == null)
		{
			return;
		}
		Stream s = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.Read);
		
		System.Text.Encoding encoding = new System.Text.UTF8Encoding(false);
		System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
		settings.Indent = true;
		settings.Encoding = encoding;
		
		XmlWriter writer = XmlWriter.Create(s, settings);
		
		System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(Schemas.SceneMap));
		// No namespace list is passed here, unlike NpcConfig.serialize, so the default namespace
		// declarations are written.
		xs.Serialize(writer, scene);
		
		writer.Close();
		s.Close();
	}
}
