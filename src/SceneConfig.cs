/*
 * Loads scene definitions from an XML document into a protected static config; findById and getAll
 * read that field, so fromXml must run first.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using Schemas;

public class SceneConfig
{
	protected static Schemas.SceneConfig config;
	
	public static void loadFromLocal()
	{
		XmlDocument doc = Config.getLocalXmlDoc("/SceneConfig.xml");

		fromXml(doc);
	}
	
	public static void loadFromRemote()
	{
		
	}
	
	public static void fromXml(XmlDocument doc)
	{
		// The document is re-encoded as UTF-8 bytes so the serializer can read it from a stream.
		MemoryStream ms = new MemoryStream(Config.StringToUTF8ByteArray(Config.ConvertXmlToString(doc)));
		
		System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(Schemas.SceneConfig));
		config = xs.Deserialize(ms) as Schemas.SceneConfig;
	}
	
	public static SceneConfigScene findById(string id)
	{
		return System.Array.Find(config.scene, delegate(SceneConfigScene obj)
		                         {
			// Ids are compared as exact strings; null is returned when none matches.
			return (obj.id == id);
		});
	}
	
	public static SceneConfigScene[] getAll()
	{
		return config.scene;
	}
}
