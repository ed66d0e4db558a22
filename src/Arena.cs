/*
 * Runs a two-player arena match on a randomly chosen stage. The static prepare loads the stage and
 * spawns both player characters; the stage's load callback attaches this component. preload
 * fetches the stage and weather assets into the "arena" resource group, and unprepare destroys
 * those objects and releases that group. Once attached, the component plays music and shows a
 * countdown. It then checks once per second for a knocked-out player while regenerating the
 * survivors' rage and MP. Update opens the pause menu and wires its options to shop, settings,
 * reload and quit actions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Schemas;

public class Arena : MonoBehaviour {

	public static Arena instance = null;
	private float start_time = 0;

	/// <summary>
	/// Round wins per side; being static, they outlive the component and keep counting when the
	/// pause menu reloads the arena scene.
	/// </summary>
	public static int win1p = 0;
	public static int win2p = 0;

	/// <summary>
	/// Runs as a coroutine: after the countdown panel is shown it waits 4 seconds, then starts
	/// checkResult with a further 2 second delay, so the first check happens about 6 seconds in and
	/// repeats every second after that.
	/// </summary>
	IEnumerator Start () {
		MusicManager.getInstance().play("arena_bg",true,0.3f);
		UIContainer.getInstance().activePanel(typeof(ArenaCountPanel).Name,true,false,true);
		yield return new WaitForSeconds(4f);
		InvokeRepeating("checkResult",2f,1f);
	}

	void Awake(){
		instance = this;
	}

	/// <summary>
	/// P1 is tested before P2, so if both are at zero HP on the same tick the round goes to P2. A
	/// finished round stops further checks via CancelInvoke. Otherwise each living player gains
	/// angry_added rage and 1 + mp_added MP per tick; for example, mp_added 2 gives 3 MP a second.
	/// </summary>
	void checkResult(){
		if(Game.playerObject.GetComponent<BaseControl>().hp <= 0){
			win2p++;
			ArenaPanel.challengeResult("1","0","1P","2P",2,0);
			CancelInvoke();
			return;
		}
		if(Game.player2Object.GetComponent<BaseControl>().hp <= 0){
			win1p++;
			ArenaPanel.challengeResult("0","1","1P","2P",2,0);
			CancelInvoke();
			return;
		}
		if(Game.playerObject != null && Game.playerObject.GetComponent<PlayerControl>().hp > 0){
			PlayerControl pc1 = Game.playerObject.GetComponent<PlayerControl>();
			pc1.angry += pc1.angry_added;
			pc1.addMp(1+pc1.mp_added);
		}
		if(Game.player2Object != null && Game.player2Object.GetComponent<PlayerControl>().hp > 0){
			PlayerControl pc2 = Game.player2Object.GetComponent<PlayerControl>();
			pc2.angry += pc2.angry_added;
			pc2.addMp(1+pc2.mp_added);
		}

	}


	void OnDestroy(){
	}

	/// <summary>
	/// Disabling the component after opening the pause panel stops Update, so the quit key cannot
	/// reopen the panel; every option that returns to the match sets enabled back to true.
	/// </summary>
	void Update () {
		// 暂停
		if(Game.isQuitKeyUp(true)){
			PausePanel.option1Button = ()=>{
				enabled = true;
			};
			PausePanel.option2Button = ()=>{
				// Assigned before the shop opens: on close, the players' looks are re-equipped and
				// the HP panel's selected counts and gold are refreshed.
				ShopPanel.onClose = ()=>{
					HpPanel.instance.updatePlayersSelectedCount();
					if(Game.playerObject != null){
						Bag.equipFace(Game.playerObject.GetComponent<PlayerControl>());
					}
					if(Game.player2Object != null){
						Bag.equipFace(Game.player2Object.GetComponent<PlayerControl>());
					}
					HpPanel.instance.updateGold();
					enabled = true;
				};
				// Each present player has every item equipped for its vocation taken off and any
				// GhostAction removed at once, before the shop panel is shown.
				if(Game.playerObject != null){
					Equip[] list1 = Bag.findEquipEquipedByCareer(Game.player.getVocation());
					for(int i=0;i<list1.Length;i++){
						Bag.unequip(list1[i],Game.playerObject.GetComponent<PlayerControl>());
					}
					if(Game.playerObject.GetComponent<GhostAction>() != null){
						DestroyImmediate(Game.playerObject.GetComponent<GhostAction>());
					}
				}
				if(Game.player2Object != null){
					Equip[] list2 = Bag.findEquipEquipedByCareer(Game.player2.getVocation());
					for(int i=0;i<list2.Length;i++){
						Bag.unequip(list2[i],Game.player2Object.GetComponent<PlayerControl>());
					}
					if(Game.player2Object.GetComponent<GhostAction>() != null){
						DestroyImmediate(Game.player2Object.GetComponent<GhostAction>());
					}
				}
				UIContainer.getInstance().activePanel(typeof(ShopPanel).Name,true,false,true);
			};
			PausePanel.option3Button = ()=>{
				Application.LoadLevel("ArenaScene");
			};
			PausePanel.option4Button = ()=>{
				Application.LoadLevel("LoginScene");
			};
			PausePanel.option5Button = ()=>{
				SettingPanel.closeDelegate = () => {
					enabled = true;
				};
				UIContainer.getInstance().activePanel(typeof(SettingPanel).Name,true,true,true);
			};
			PausePanel.option6Button = ()=>{
				MessagePanel.title = "是否确认退出游戏?";
				MessagePanel.reset();
				MessagePanel.delegateConfirmButtonClick = () => {
					Game.exitGame();
				};
				MessagePanel.delegateCancelButtonClick = () => {
					Time.timeScale = 1;
					enabled = true;
				};
				// The game clock stays frozen while the confirm dialog is up; only the cancel path
				// restores it, because confirming exits the game.
				Time.timeScale = 0;
				UIContainer.getInstance().activePanel(typeof(MessagePanel).Name,true,true,true);
			};
			UIContainer.getInstance().activePanel(typeof(PausePanel).Name,true,false,true);
			enabled = false;
		}		
	}

	/// <summary>
	/// Collects the stage model and, when configured, each weather filter effect into the "arena"
	/// group and loads them. Progress reaches the loading panel as a fraction, e.g. 3 of 4 items
	/// shows 0.75, and cb runs once all are loaded.
	/// </summary>
	public static void preload(TollgateConfigTollgateStage tollgateStage,onResourceGroupLoadFinish cb){
		SceneMap map1 = SceneMapConfig.findById(tollgateStage.id.ToString());

		ResourceGroup rg = ResourceGroupManager.getInstance().createGroup("arena");
		rg.addItem("stages/"+map1.model,"stages/"+map1.model);
		// 加载天气
		if(ResourceConfig.effectConfig != null && ResourceConfig.effectConfig.filter != null){
			for(int i=0;i<ResourceConfig.effectConfig.filter.Length;i++){
				rg.addItem(ResourceConfig.effectConfig.filter[i].url,ResourceConfig.effectConfig.filter[i].url);
			}
		}
		rg.loadAll(()=>{
			cb();
		},(offset,total,current)=>{
			if(LoadingPanel.instance != null){
				LoadingPanel.instance.upateSliderProgress((float)offset/total,current);
			}
		});
	}

	/// <summary>
	/// Picks one entry from copy list 3 at random; the int Random.Range excludes its upper bound,
	/// so every index from 0 to Count-1 can come up. The first stage of that entry's tollgate
	/// supplies both the tile grid and the stage model.
	/// </summary>
	public static void prepare(){
		// 地图和地形1
		List<CopyConfigCopy> list = CopyConfig.getCopyConfigList(3);
		CopyConfigCopy copy = list[UnityEngine.Random.Range(0,list.Count)];
		TollgateConfigTollgate tollgate = TollgateConfig.findById(copy.id.ToString());
		TollgateConfigTollgateStage tollgateStage = tollgate.stage[0];
		SceneMap map1 = SceneMapConfig.findById(tollgateStage.id.ToString());
		Scene.generateTile(map1.id);
		ResourceHelper.Instantiate("stages/"+map1.model,"stages/"+map1.model,(objname,res)=>{
			GameObject stage = ((GameObject)Instantiate(res as GameObject));
			stage.name = "Stage";
			stage.transform.localScale = (res as GameObject).transform.localScale;
			stage.transform.localPosition = Vector3.zero;
			// Adding Arena here runs its Awake and Start, which begin the match flow.
			stage.AddComponent<Arena>();

		},true);
		// 加载玩家1
		ResourceHelper.Instantiate(Game.getPrefabFromCareer(Game.player.getVocation()),Game.getPrefabFromCareer(Game.player.getVocation()),(objname,res)=>{
			Game.initPlayer();
			GameObject player = ((GameObject)Instantiate(res as GameObject));
			player.name = "Player";
			player.transform.localScale = Vector3.one;
			// The players spawn 8 units apart on x, P1 at -4 and P2 at 4; P2 is then turned to
			// face left.
			player.transform.localPosition = new Vector3(-4,0,0);
			player.transform.localEulerAngles = Vector3.zero;
			player.transform.Find("body").localEulerAngles = new Vector3(0,90,0);
			PlayerControl pc = player.AddComponent<PlayerControl>();
			pc.playerType = GamePlayerType.P1;
			Game.playerObject = player;
			player.SetActive(true);
			Bag.equipFace(pc);
			// 人物脚底光圈
			ResourceHelper.Instantiate("effect/jiaodiguangquan","effect/jiaodiguangquan",(name,jt_res)=>{
				GameObject icon = ((GameObject)Instantiate(jt_res as GameObject));
				icon.transform.parent = player.transform;
				icon.transform.localScale = (jt_res as GameObject).transform.localScale;
				icon.transform.localPosition = new Vector3(0,0,0);
				icon.transform.localEulerAngles = (jt_res as GameObject).transform.localEulerAngles;
				icon.renderer.material.SetColor("_TintColor",Color.red);
			},true);
		},true);
		// 加载玩家2
		ResourceHelper.Instantiate(Game.getPrefabFromCareer(Game.player2.getVocation()),Game.getPrefabFromCareer(Game.player2.getVocation()),(objname,res)=>{
			Game.initPlayer2();
			GameObject player = ((GameObject)Instantiate(res as GameObject));
			player.name = "Player2";
			player.transform.localScale = new Vector3(1,1,1);
			player.transform.localEulerAngles = Vector3.zero;
			player.transform.localPosition = new Vector3(4,0,0);
			player.transform.localEulerAngles = Vector3.zero;
			player.transform.Find("body").localEulerAngles = new Vector3(0,90,0);
			Game.player2Object = player;
			PlayerControl pc = player.AddComponent<PlayerControl>();
			pc.playerType = GamePlayerType.P2;
			player.SetActive(true);
			pc.changeOriToLeft();
			Bag.equipFace(pc);
			// 人物脚底光圈
			ResourceHelper.Instantiate("effect/jiaodiguangquan","effect/jiaodiguangquan",(name,jt_res)=>{
				GameObject icon = ((GameObject)Instantiate(jt_res as GameObject));
				icon.transform.parent = player.transform;
				icon.transform.localScale = (jt_res as GameObject).transform.localScale;
				icon.transform.localPosition = new Vector3(0,0,0);
				icon.transform.localEulerAngles = (jt_res as GameObject).transform.localEulerAngles;
				icon.renderer.material.SetColor("_TintColor",Color.blue);
			},true);
			// Runs after P2 is set up. The camera rig, the parent of the main camera, gets a
			// behaviour that follows both players.
			HpPanel.instance.updateOwnerHp();
			// 镜头跟随2人的脚本
			Camera.main.transform.parent.gameObject.AddComponent<Watch2PlayersBehaviour>();
		},true);
	}

	/// <summary>
	/// Destroys objects by the names prepare gives them, plus _Npc, and releases the "arena"
	/// resource group that preload created.
	/// </summary>
	public static void unprepare(){
		Destroy(GameObject.Find("_Npc"));
		Destroy(GameObject.Find("Player"));
		Destroy(GameObject.Find("Player2"));
		Destroy(GameObject.Find("Stage"));
		ResourceGroupManager.getInstance().removeGroup("arena",true);
	}
}
