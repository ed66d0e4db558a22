/*
 * Builds and runs an ordinary exploration scene. prepare loads the stage model, spawns the player
 * at either the entry point or the return point, and fills the tile grid from the map config
 * through generateTile; the stage's load callback attaches this component. While attached, the
 * component lets a mouse click start a conversation with a nearby NPC. It also draws the
 * accumulated Config.error_msg text on screen.
 */
using UnityEngine;
using Schemas;

public class Scene : MonoBehaviour {


	void Start () {
		Resources.UnloadUnusedAssets();
	}

	void OnDestroy(){
	}
	
	/// <summary>
	/// Replaces any existing Tile object and copies the comma-separated tiles string row by row;
	/// for example, a 2x3 map with "1,0,0,1,1,0" gives row 0 = 1,0,0 and row 1 = 1,1,0. The array
	/// has one spare row and column left at 0. Fewer than row*col values makes the read run past
	/// the end of the split array and throw.
	/// </summary>
	public static void generateTile(string id){
		GameObject tile = GameObject.Find("Tile");
		if(tile != null){
			DestroyImmediate(tile);
		}
		tile = new GameObject();
		tile.name = "Tile";
		ScrollRpgToolBehaviour srpg = tile.AddComponent<ScrollRpgToolBehaviour>();
		SceneMap map = SceneMapConfig.findById(id);
		srpg.grid.col = map.col;
		srpg.grid.row = map.row;
		// 初始化tile数组
		srpg.tiles = new byte[map.row+1,map.col+1];
		int index = 0;
		string[] _tiles = map.tiles.Split(',');
		for(int i=0;i<map.row;i++){
			for(int j=0;j<map.col;j++){
				srpg.tiles[i,j] = byte.Parse(_tiles[index++]);
			}
		}
	}
	
	
	void Update () {
		// Only clicks that hit no UI element count. The nearest NPC hit within 6 units of the
		// player talks, and any further hits are ignored.
		if(UICamera.lastHit.transform == null && Input.GetMouseButtonDown(0)){
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hits = Physics.RaycastAll(ray);
			// The hits come in no set order; the nearest is tried first.
			System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
			foreach(RaycastHit hit in hits){
				NpcControl nc = hit.transform.GetComponent<NpcControl>();
				if(nc != null && Vector3.Distance(nc.transform.position,Game.playerObject.transform.position) <= 6){
					nc.talk();
					break;
				}
			}
		}
	}

	public static void prepare(string id){
		Config.error_msg += "enter:"+id+"\n";
		SceneMap scene = SceneMapConfig.findById(id);
		ResourceHelper.Instantiate("stages/"+scene.model,"stages/"+scene.model,(objname,res)=>{
			GameObject stage = ((GameObject)Instantiate(res as GameObject));
			stage.name = "Stage";
			stage.transform.localScale = (res as GameObject).transform.localScale;
			stage.transform.localPosition = Vector3.zero;
			stage.AddComponent<Scene>();
			
		},true);
		// 加载玩家
		ResourceHelper.Instantiate(Game.getPrefabFromCareer(Game.player.getVocation()),Game.getPrefabFromCareer(Game.player.getVocation()),(objname,res)=>{
			GameObject player = ((GameObject)Instantiate(res as GameObject));
			player.name = "Player";
			player.transform.localScale = Vector3.one;
			// When coming back from an instance or the arena, the player appears at the map's
			// copy-out point instead of its normal entry point.
			if(LoadingPanel.lastType == LoadingEventType.EnterInstance || LoadingPanel.lastType == LoadingEventType.EnterArena){
				player.transform.localPosition = new Vector3(scene.copy_out_x,scene.copy_out_y,scene.copy_out_z);
			}else{
				player.transform.localPosition = new Vector3(scene.entry_x,scene.entry_y,scene.entry_z);
			}
			player.transform.localEulerAngles = Vector3.zero;
			player.transform.Find("body").localEulerAngles = new Vector3(0,90,0);
			player.AddComponent<PlayerControl>();
			Camera.main.transform.parent.GetComponent<WatchPlayerBehaviour>().target = player.transform;
			Game.playerObject = player;
			player.SetActive(true);
			// 头顶箭头
			ResourceHelper.Instantiate("prefab/Jiantou","prefab/Jiantou",(name,jt_res)=>{
				GameObject icon = ((GameObject)Instantiate(jt_res as GameObject));
				icon.transform.parent = player.transform;
				icon.transform.localScale = Vector3.one;
				icon.transform.localPosition = new Vector3(0,2.5f,0);
			},true);
		},true);
		
		generateTile(scene.id);
	}
	
	public static void unprepare(){
		Destroy(GameObject.Find("_Npc"));
		Destroy(GameObject.Find("Player"));
		Destroy(GameObject.Find("Stage"));
	}

	void OnGUI(){
		GUI.Label(new Rect(100,50,500,300),Config.error_msg);
	}




}
