/*
 * Starts the game. It loads the saved config, loads the local config tables and skills, and
 * preloads a "player" resource group; LoginScene loads when that group finishes. firstUpdate
 * unpacks res1.zip from the platform's packaged-assets path, records res_version 1, saves, and
 * then runs initialize.
 */
using UnityEngine;
using Schemas;

public class Startup:MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// The saved config is loaded before initialize runs.
		Config.loadFile();
		initialize();
	}
	void initialize()
	{
		
		//预加载主资源
		ResourceConfig.loadFromLocal (true, true, true, true, true, false);
		NpcConfig.loadFromLocal();
		MonsterConfig.loadFromLocal();
		TollgateConfig.loadFromLocal();
		SceneConfig.loadFromLocal();
		CopyConfig.loadFromLocal();
		SceneMapConfig.loadFromLocal();

		SkillConfig.loadSkill("/skill.xml");
		ResourceGroup g=	ResourceGroupManager.getInstance().createGroup("player");
		g.addItem("player/101","player/101");
		g.addItem("player/102","player/102");
		g.addItem("panel/MobileModePanel","panel/MobileModePanel");
		// The login scene loads only from this completion callback, after every item in the group
		// is ready.
		g.loadAll(delegate() {
			Application.LoadLevel("LoginScene");
		},null);
		
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	void firstUpdate()
	{

		if (Application.platform == RuntimePlatform.WindowsEditor) {
						StartCoroutine (AssetBundleManager.downloadAndUnzip ("file://" + Application.dataPath + "/StreamingAssets/res1.zip",
				delegate(float progress, int downloadedSize, int totalSize) {
						// Progress is reported repeatedly; initialize runs only when it equals
						// exactly 1.0.
						if (progress == 1.0f) {
								//加载完成还保存下版本号
								GameDataManager.instance.gameData.res_version = 1;
								GameDataManager.instance.Save ();
								initialize ();
						}
				}));
				

		} else {

			// The jar:file path with "!/assets" reads the zip from inside the packaged Android
			// app.
			StartCoroutine(AssetBundleManager.downloadAndUnzip("jar:file://"+Application.dataPath+"!/assets/res1.zip",

			         delegate(float progress,int downloadedSize,int totalSize){
				if(progress==1.0f){
					//加载完成还保存下版本号
					GameDataManager.instance.gameData.res_version=1;
					GameDataManager.instance.Save();
					initialize();
				}
			}));
		}

	}
}
