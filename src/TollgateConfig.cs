/*
 * Loads tollgate definitions, each holding stages, into a public static config from XML. Lookups
 * first find a tollgate by string id and then a stage inside it; SceneMapConfig relies on getAll
 * to locate its map files.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using Schemas;

public class TollgateConfig
{
	public static Schemas.TollgateConfig config;

	public static void loadFromLocal()
	{
		XmlDocument doc = Config.getLocalXmlDoc("/TollgateConfig.xml");

		fromXml(doc);
	}
	
	public static void loadFromRemote()
	{
		
	}
	
	public static void fromXml(XmlDocument doc)
	{
		MemoryStream ms = new MemoryStream(Config.StringToUTF8ByteArray(Config.ConvertXmlToString(doc)));
		
		System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(Schemas.TollgateConfig));
		config = xs.Deserialize(ms) as Schemas.TollgateConfig;
	}
	
	public static TollgateConfigTollgate findById(string id)
	{
		// Ids are compared as exact strings; Array.Find gives null when nothing matches.
		return System.Array.Find(config.tollgate, delegate(TollgateConfigTollgate obj)
		                         {
			return (obj.id == id);
		});
	}
	/// <summary>
	/// The stage is found in two steps: first the tollgate by string id, then the stage by its int
	/// id. A miss at either step returns null.
	/// </summary>
	public static TollgateConfigTollgateStage findStageById(string id, int stage)
	{
		TollgateConfigTollgate tollgate = findById(id);
		if (tollgate != null)
		{
			return System.Array.Find(tollgate.stage, delegate(TollgateConfigTollgateStage obj)
			                         {
				return (obj.id == stage);
			});
		}
		return null;
	}

	public static TollgateConfigTollgate[] getAll()
	{
		// The shared array is returned, so callers see and alter the loaded data.
		return config.tollgate;
	}
}
