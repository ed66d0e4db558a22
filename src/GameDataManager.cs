using UnityEngine;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Owns the save record, kept as XML in persistentDataPath/gamedata.xml. Config.loadFile and
/// saveFile copy it to and from Bag and the settings.
/// </summary>
public class GameDataManager {
	public static GameDataManager instance = new GameDataManager();
	public GameData gameData = new GameData();

	static string getPath() {
		return Application.persistentDataPath + "/gamedata.xml";
	}

	/// <summary>
	/// Without a save file a new GameData is used.
	/// </summary>
	public void load() {
		gameData = new GameData();
		if (File.Exists(getPath())) {
			FileStream fs = new FileStream(getPath(), FileMode.Open, FileAccess.Read);
			gameData = new XmlSerializer(typeof(GameData)).Deserialize(fs) as GameData;
			fs.Close();
		}
	}

	public void Save() {
		FileStream fs = new FileStream(getPath(), FileMode.Create, FileAccess.Write);
		new XmlSerializer(typeof(GameData)).Serialize(fs, gameData);
		fs.Close();
	}
}
