/*
 * Runs single-player character choice. The stick cycles the careers, with wrap-around and a
 * half-second repeat delay. Select enters, quit goes back to EnterPanel, and one SDK key switches
 * to 2P. init starts a 15-second countdown driven by InvokeRepeating, which enters the game when
 * it reaches zero. selectPlayer moves the highlight, sets Game.player's vocation and restarts
 * actionShowPlayer, which loads the preview model under "Model" in the background. A locked slot
 * instead opens a purchase dialog, which pauses the countdown; every answer restarts it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectCharacterPanel1PPanel:MonoBehaviour
{
	/// <summary>
	/// Index of the highlighted slot, not the career id.
	/// </summary>
	public int sel=0;
	protected bool need_input=true;
	/// <summary>
	/// Seconds left before auto-enter; it is shown in NoLabel.
	/// </summary>
	public int counter=15;
	/// <summary>
	/// Time of the last stick-driven move, used to space repeats while the stick is held.
	/// </summary>
	protected float last_key_ticket=0.0f;
	
	public static SelectCharacterPanel1PPanel instance;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void Awake()
	{
		instance=this;
	}
	void OnDestroy()
	{
		deinit();
	}
	public void deinit()
	{
		CancelInvoke();
		need_input=false;
		// GameObject.Find returns null when no object named Model exists, so the clear is skipped.
		if(GameObject.Find("Model")!=null){
			PanelBase.clearGameObjects(GameObject.Find("Model").transform);		
		}
	}
	// Update is called once per frame
	void Update ()
	{
		if(!need_input)
			return;
		float left=Game.getLeftValue(0);
		float right=Game.getRightValue(0);
		if(left==-1){
			// Holding the stick repeats a move every 0.5 s. With four careers and sel 0, moving
			// left gives -1, which wraps to 3.
			if(Time.time-last_key_ticket>=0.5f){
				int index=sel-1;
				if(index<0){
					index=CareerFoundConfigData.getInstance().getCareerConfig().Length-1;
				}
				selectPlayer(index);
				last_key_ticket=Time.time;
			}
		}else if(right==+1){
			if(Time.time-last_key_ticket>=0.5f){
				int index=sel+1;
				// Wraps past the last career, so sel 3 with four careers goes to 0.
				if(index>CareerFoundConfigData.getInstance().getCareerConfig().Length-1){
					index=0;
				}
				selectPlayer(index);
				last_key_ticket=Time.time;
			}
		}
		if(Game.isQuitKeyUp(false)){
			quit();
		}else if(Game.isSelectKeyUp(false)){
			enter();
		}else if(Vallevex.SdkUtil.getkeyData(1,10,false)==100||Vallevex.SdkUtil.getkeyData(1,12,false)==100){
			// Input is cleared first, so this controller stops reading keys while
			// SelectCharacterPanel tears it down.
			need_input=false;
			SelectCharacterPanel.instance.updatePlayerType(GamePlayerType.P2);
		}
	}
	IEnumerator actionShowPlayer()
	{
		Transform old_player=GameObject.Find("Model").transform.Find("Player");
		if(old_player!=null)
		{
			// The old model shrinks over 0.5 s and is then destroyed. A further 0.5 s passes
			// before the new model loads.
			TweenScale scale=old_player.GetComponent<TweenScale>();
			scale.from=Vector3.one;
			scale.to=Vector3.zero;
			scale.duration=0.5f;
			scale.enabled=true;
			yield return new WaitForSeconds(0.5f);
			GameObject.DestroyImmediate(old_player.gameObject);
		}
		yield return new WaitForSeconds(0.5f);
		int career_id=Game.player.getVocation();
		ResourceHelper.Instantiate(
		Game.getPrefabFromCareer(Game.player.getVocation()),
		Game.getPrefabFromCareer(Game.player.getVocation()),
		delegate(string objname,Object res) {
			// A later selection may have moved on while this model loaded.
			if(career_id!=Game.player.getVocation())
				return;
			GameObject player=Instantiate(res) as GameObject;
			player.name="Player";
			player.transform.parent=GameObject.Find("Model").transform;
			// The model starts at scale zero. It grows to full size over 1 s, and the 2 s looping
			// spin starts after a 1 s delay, so spinning begins once it is full size.
			player.transform.localScale=Vector3.zero;
			player.transform.localPosition=Vector3.zero;
			player.transform.localEulerAngles=Vector3.zero;
			player.transform.Find("body").localEulerAngles=new Vector3(0,0,0);
			PreviewPlayerControl control=player.AddComponent<PreviewPlayerControl>();
			//放大动画
			TweenScale scale=player.AddComponent<TweenScale>();
			scale.from=Vector3.zero;
			scale.to=Vector3.one;
			scale.duration=1;
			scale.enabled=true;
			//旋转动画
			TweenRotation rotation=player.AddComponent<TweenRotation>();
			rotation.delay=1;
			rotation.duration=2;
			rotation.from=Vector3.zero;
			rotation.to=new Vector3(0,360,0);
			rotation.style=UITweener.Style.Loop;
			rotation.enabled=true;
			player.SetActive(true);
			
			Bag.equipFace(Game.player.getVocation(),control);
			ResourceHelper.Instantiate("effect/chuansongjinru","effect/chuansongjinru",
				delegate(string name, Object obj_res) {
					GameObject effect=Instantiate(obj_res) as GameObject;
					effect.transform.parent=player.transform;
					effect.transform.localScale=Vector3.one;
					effect.transform.localEulerAngles=Vector3.zero;
					effect.transform.localPosition=Vector3.zero;
			},true,false);
		},true,false
		);
	}
	public void buyCareer(int sel,int gold)
	{
		// Nothing changes when gold is short.
		if (Bag.gold < gold) {
			return;
		}
		// Sets the bit for the slot, with the index masked to 0 to 31. Slot 2, for example, ORs in
		// 4. Gold is deducted and the config saved afterwards.
		Bag.open_careers|=(1<<(sel&0x1F));
		//save
		Bag.gold-=gold;
		Config.saveFile();
	}
	public void selectPlayer(int sel)
	{
		Schemas.InitConfigCareer[] ary=CareerFoundConfigData.getInstance().getCareerConfig();
		Transform item=transform.Find(string.Format("SelectFrame/Grid/CharacterListItem{0:00}",sel));
		// An active Lock child marks a slot that has not been bought.
		if(item.transform.Find("Lock").gameObject.activeSelf){
			//提示购买该角色
			if(sel>=ary.Length){
				MessagePanel.title="该角色尚未开放，敬请期待！";
				MessagePanel.reset();
				MessagePanel.ori_pos=new Vector3(100,0,0);
				MessagePanel.hideCancelButton=true;
				UIContainer.getInstance().activePanel("MessagePanel",true,true,true,false,false,false);
			}else{
				int need_gold=500;
				MessagePanel.reset();
				MessagePanel.ori_pos=new Vector3(100,0,0);
				MessagePanel.title="购买角色【"+ary[sel].icon_name+"】,花费"+need_gold+"金币";
				// After buying, selectPlayer is called again; the slot is now unlocked, so it
				// takes the normal path.
				MessagePanel.delegateConfirmButtonClick=delegate(){
					if(Bag.gold>=need_gold){
						buyCareer(sel,need_gold);
						Transform target=transform.Find(string.Format("SelectFrame/Grid/CharacterListItem{0:00}",sel));
						target.transform.Find("Lock").gameObject.SetActive(false);
						target.transform.Find("Icon").GetComponent<UISprite>().color=Color.white;				
						selectPlayer(sel);
						InvokeRepeating("actionCounter",1,1);
							return;
					}							
					MessagePanel.title="金币不足，是否从商城获得？";
					MessagePanel.reset();
					MessagePanel.ori_pos=new Vector3(100,0,0);
					// Opens the shop in direct-recharge mode and hides the model by scaling it to
					// zero. onClose restores the scale, retries the purchase and restarts the
					// countdown whether or not the purchase succeeded.
					MessagePanel.delegateConfirmButtonClick=delegate(){
						ShopPanel.directRecharge=true;
						ShopPanel.onClose=delegate(){
							GameObject.Find("Model/Player").transform.localScale=Vector3.one;
							if(Bag.gold>=need_gold){
								buyCareer(sel,need_gold);
								Transform target=transform.Find(string.Format("SelectFrame/Grid/CharacterListItem{0:00}",sel));
								target.transform.Find("Lock").gameObject.SetActive(false);
								target.transform.Find("Icon").GetComponent<UISprite>().color=Color.white;
								selectPlayer(sel);
								
							}
							InvokeRepeating("actionCounter",1,1);
						};
						GameObject.Find("Model/Player").transform.localScale=Vector3.zero;
						UIContainer.getInstance().activePanel("ShopPanel",true,false,true,false,false,false);
					};
					MessagePanel.delegateCancelButtonClick=delegate(){
						InvokeRepeating("actionCounter",1,1);
					};
					UIContainer.getInstance().activePanel("MessagePanel",true,true,true,false,false,false);		
				};
				MessagePanel.delegateCancelButtonClick=delegate(){
					InvokeRepeating("actionCounter",1,1);
				};
				UIContainer.getInstance().activePanel("MessagePanel",true,true,true,false,false,false);		
				// The countdown pauses while the dialog is open. Each answer restarts it with
				// InvokeRepeating.
				CancelInvoke("actionCounter");
			}
			return;
		}
		// this.sel still holds the previous slot here, because the parameter shadows the field.
		Transform old_item=transform.Find(string.Format("SelectFrame/Grid/CharacterListItem{0:00}",this.sel));
		old_item.Find("PlayerFlag").gameObject.SetActive(false);
		this.sel=sel;
		// The vocation is the career's id from config, not the slot index.
		Game.player.setVocation(ary[sel].id);
		item=transform.Find(string.Format("SelectFrame/Grid/CharacterListItem{0:00}",this.sel));
		item.Find("PlayerFlag").gameObject.SetActive(true);	
		PanelBase.setSpriteName(transform,"Panel/Name/Title",ary[sel].icon_name+"_1");	
		SoundManager.getInstance().play(UIContainer.getInstance().gameObject,"ui_select_character",false,false,false,1f,false);
		// Starting and stopping the coroutine by name lets a newer choice halt a model load still
		// in progress. The career_id check guards callbacks already queued.
		StopCoroutine("actionShowPlayer");
		PanelBase.clearGameObjects(GameObject.Find("Model").transform);	
		StartCoroutine("actionShowPlayer");
	}
	void actionCounter()
	{
		counter--;
		// Two digits, so 9 shows as "09".
		PanelBase.setLabelText(transform,"NoLabel",string.Format("{0:00}",counter));
		if(counter<=0)
		{
			// CancelInvoke with no argument stops every pending invoke on this component before
			// entering.
			CancelInvoke();
			StartCoroutine(actionEnter());
		}
	}
	IEnumerator actionEnter()
	{
		// Input is locked so that select or quit cannot act during the one-second exit.
		need_input=false;
		// A select press stops the countdown, so it cannot enter a second time.
		CancelInvoke("actionCounter");
		Transform player=GameObject.Find("Model").transform.Find("Player");
		if(player!=null){
			TweenRotation tween=player.GetComponent<TweenRotation>();
			tween.enabled=false;
			// Stops the spin, turns the model to face 180 degrees, grows it from 1 to 1.6 times
			// over 1 s, and plays "move".
			player.transform.localEulerAngles=new Vector3(0,180,0);
			TweenScale tween_scale=player.gameObject.AddComponent<TweenScale>();
			tween_scale.from=Vector3.one;
			tween_scale.to=Vector3.one*1.6f;
			tween_scale.duration=1.0f;
			tween_scale.style=UITweener.Style.Once;
			tween_scale.enabled=true;
			PreviewPlayerControl cntl=player.GetComponent<PreviewPlayerControl>();
			cntl.anim.Play("move");
		}	
		SoundManager.getInstance().play(UIContainer.getInstance().gameObject,"ui_heti",false,false,false,1f,false);
		ResourceHelper.Instantiate(
		"effect/chuansongjinru",
		"effect/chuansongjinru",
		delegate(string name, Object obj_res) {
				// Skips the effect when no model was present when entering began.
				if(player==null)
					return;
				GameObject effect=Instantiate(obj_res) as GameObject;
				effect.transform.parent=player.transform;
				effect.transform.localScale=Vector3.one;
				effect.transform.localEulerAngles=Vector3.zero;
				effect.transform.localPosition=Vector3.zero;
			},
		true,false
		);

		// The wait lets the growth and the effect play before the scene changes.
		yield return new WaitForSeconds(1.0f);

		// Endless mode goes to MainScene, with LoadingPanel told to enter endless. Every other
		// mode goes to SelectCopyScene.
		if(Game.gameMode==GameModeType.Endless){
			LoadingPanel.type=LoadingEventType.EnterEndless;	
			Application.LoadLevel("MainScene");
		}else{
			Application.LoadLevel("SelectCopyScene");
		}
	}
	void initItems()
	{
		Schemas.InitConfigCareer[] ary=CareerFoundConfigData.getInstance().getCareerConfig();
		for(int i=0;i<ary.Length;i++)
		{
			Transform item=transform.Find(string.Format("SelectFrame/Grid/CharacterListItem{0:00}",i));
			// Every configured career slot starts with its Lock hidden and its icon grayed.
			item.transform.Find("Lock").gameObject.SetActive(false);
			item.transform.Find("Icon").GetComponent<UISprite>().color=Color.gray;				
		}
	}
	public void init()
	{
		// Resetting the counter and input lets a second init start cleanly. The first tick comes
		// after 1 s, so entry happens after about 15 s.
		counter=15;
		need_input=true;
		initItems();
		selectPlayer(0);
		InvokeRepeating("actionCounter",1.0f,1.0f);
		
	}
	public void enter()
	{
		StartCoroutine(actionEnter());
	}
	public void quit()
	{		
		// Quit is ignored while a MessagePanel instance exists.
		if(MessagePanel.instance!=null)return;
		deinit();
		UIContainer.getInstance().activePanel("EnterPanel",true,false,true,false,false,false);	
		UIContainer.getInstance().activePanel("SelectCharacterPanel",false,false,true,false,false,false);	
	}
}
