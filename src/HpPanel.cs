/*
 * Drives the in-game HUD: each player's HP, MP and rage bars with low-HP and full-rage cues, the
 * targeted monster's HP, the round counter, per-player item pickers, buff icons and tip labels.
 * Update waits for a player object, fills the bars once and sets inited, while other scripts call
 * the public methods as events happen. Tips close either by Invoke or by time stamps checked in
 * Update.
 */
using UnityEngine;
using System;
using Schemas;
using Common;

public class HpPanel : PanelBase {
	public static HpPanel instance;

	public bool inited = false;

	/// <summary>
	/// Indexes into ItemConfig.getInstance().getAll(), kept in range by changeP1Selected and
	/// changeP2Selected.
	/// </summary>
	public int P1Selected=0;
	public int P2Selected=0;

	// Use this for initialization
	void Start () {
		
	}

	void Awake() {
		instance = this;
	}

	// Update is called once per frame
	void Update () {
		if (!this.inited) {
			if(Game.playerObject!=null||Game.player2Object!=null){
				updateOwnerHp();

				inited = true;
			}

			// Runs every frame while inited is false, even before a player object exists. round is
			// the 1-based position of the loaded stage in the tollgate's stage list and defaults
			// to 1 when none matches; a match at index 2 of 5 stages shows 3/5.
			if(Game.gameMode==GameModeType.Challege&&Zone.instance!=null) {
				int round=1;
				for(int i=0;i<LoadingPanel.tollgate.stage.Length;i++) {
					Debug.Log("LoadingPanel.tollgateStage.id:"+LoadingPanel.tollgateStage.id+","+LoadingPanel.tollgate.stage[i].id);
					if(LoadingPanel.tollgateStage.id==Zone.tollgate.stage[i].id) {
						round=i+1;
						break;
					}
				}
				this.setLabelText("RoundPanel/Label",round+"/"+Zone.tollgate.stage.Length);
			}
		}

		// A ticket of 0 means no close is pending; the 2s stamps come from openCDTipsLabel and use
		// Time.time, so they follow the game's time scale.
		if (closeCDTipsLabel1Ticket != 0 && Time.time >= closeCDTipsLabel1Ticket) {
			transform.Find("Panel/CDTipsLabel").gameObject.SetActive(false);
			closeCDTipsLabel1Ticket=0;
		}

		if (closeCDTipsLabel2Ticket != 0 && Time.time >= closeCDTipsLabel2Ticket) {
			transform.Find("Panel2/CDTipsLabel").gameObject.SetActive(false);
			closeCDTipsLabel2Ticket=0;
		}
	}

	public override void activePanel ()
	{
		base.activePanel ();
		this.isPersisten = true;
		this.isModel = false;
		// Versus mode shows the Vs marker and hides both item pickers and the round counter. In
		// other modes player one hides Panel2 and sets the _1 name sprite, player two sets the _2
		// sprite on Panel2, and Endless hides the round counter.
		if(Game.gameMode==GameModeType.Vs) {
			transform.Find("Vs").gameObject.SetActive(true);
			transform.Find("Panel/Good").gameObject.SetActive(false);
			transform.Find("Panel2/Good").gameObject.SetActive(false);

			transform.Find("RoundPanel").gameObject.SetActive(false);
		} else {
			if(Game.playerType==GamePlayerType.P1) {
				transform.Find("Panel2").gameObject.SetActive(false);

				InitConfigCareer cc=CareerFoundConfigData.getInstance().getCareerConfigByID(Game.player.getVocation()); 
				setSpriteName(transform,"Panel/Name/Sprite",cc.icon_name+"_1");
			}else{
				InitConfigCareer cc=CareerFoundConfigData.getInstance().getCareerConfigByID(Game.player2.getVocation()); 
				setSpriteName(transform,"Panel2/Name/Sprite",cc.icon_name+"_2");
			}
			transform.Find("Vs").gameObject.SetActive(false);

			if(Game.gameMode==GameModeType.Endless) {
				transform.Find("RoundPanel").gameObject.SetActive(false);
			} else {
				transform.Find("RoundPanel").gameObject.SetActive(true);
			}
		}

		transform.Find("Panel3").gameObject.SetActive(false);

		updatePlayersSelectedCount ();
		this.updateGold ();
		initGoods ();
	}

	public void initGoods(){
	}

	public override void deactivePanel ()
	{
		base.deactivePanel ();
	}

	/// <summary>
	/// Refreshes each player panel from its PlayerControl; a player with no object keeps its old
	/// display. Rage fills as angry/100, so angry 50 gives 0.5, and at 100 or more the rage sprite
	/// pulses and Angry shows. Both players feed the same flags: active2 (critical HP) wins over
	/// active1 (full rage), and either one opens a 3s tip.
	/// </summary>
	public void updateOwnerHp() {
		bool active1=false;
		bool active2=false;
		if (Game.playerObject != null) {
			PlayerControl control = Game.playerObject.GetComponent<PlayerControl>();
			setSliderProgress ("Panel/HpBar", control.hp/(float)control.maxhp);
			setSliderProgress ("Panel/MpBar", control.mp/(float)control.maxmp);
			setSpriteName("Panel/Head/Icon",Game.getIconFromCareer(Game.player.getVocation()));
			setSpriteName("Panel/Name/Sprite",CareerFoundConfigData.getInstance().getCareerConfigByID(Game.player.getVocation()).icon_name+"_1");
			
			UISprite damage=transform.Find("Panel/Damage").GetComponent<UISprite>();
			damage.fillAmount=control.angry/(float)100;
			
			if(damage.fillAmount>=1) {
				damage.transform.GetComponent<TweenColor>().enabled=true;
				active1=true;
			} else {
				damage.transform.GetComponent<TweenColor>().enabled=false;
				damage.color=Color.white;
			}
			
			// The low-HP threshold rounds up: maxhp 95 gives ceil(28.5)=29, so hp 29 already swaps
			// in enemy_a and adds a ping-pong alpha tween. The tween is added only when missing,
			// so repeated calls don't restart it; leaving the range destroys it, so the next entry
			// builds a fresh one.
			if(control.hp<=Mathf.CeilToInt(control.maxhp*0.3f)){
				UISprite sp=transform.Find("Panel/HpBar/Foreground").GetComponent<UISprite>();
				sp.spriteName="enemy_a";
				TweenAlpha tweenAlpha=sp.gameObject.GetComponent<TweenAlpha>();
				if(tweenAlpha==null) {
					tweenAlpha=sp.gameObject.AddComponent<TweenAlpha>();
					tweenAlpha.duration=0.5f;
					tweenAlpha.from=0.5f;
					tweenAlpha.to=1;
					tweenAlpha.style=UITweener.Style.PingPong;
					tweenAlpha.ResetToBeginning();
					tweenAlpha.enabled=true;
				}
			}else {
				UISprite sp=transform.Find("Panel/HpBar/Foreground").GetComponent<UISprite>();
				sp.spriteName="HP_left";
				TweenAlpha tweenAlpha=sp.gameObject.GetComponent<TweenAlpha>();
				if(tweenAlpha!=null) {
					GameObject.DestroyImmediate(tweenAlpha);
				}
			}
			// Strict less-than: with maxhp 95 the limit is ceil(9.5)=10, so hp 9 counts as
			// critical and hp 10 does not.
			if(control.hp<Mathf.CeilToInt(control.maxhp*0.1f)){
				active2=true;
			}
			transform.Find("Panel/Angry").gameObject.SetActive((control.angry>=100));
		}
		
		if (Game.player2Object != null) {
			PlayerControl control = Game.player2Object.GetComponent<PlayerControl>();
			setSliderProgress ("Panel2/HpBar", control.hp/(float)control.maxhp);
			setSliderProgress ("Panel2/MpBar", control.mp/(float)control.maxmp);
			setSpriteName("Panel2/Head/Icon",Game.getIconFromCareer(Game.player2.getVocation()));
			setSpriteName("Panel2/Name/Sprite",CareerFoundConfigData.getInstance().getCareerConfigByID(Game.player2.getVocation()).icon_name+"_2");
			
			UISprite damage=transform.Find("Panel2/Damage").GetComponent<UISprite>();
			damage.fillAmount=control.angry/(float)100;

			if(damage.fillAmount>=1) {
				damage.transform.GetComponent<TweenColor>().enabled=true;
				active1=true;
			} else {
				damage.transform.GetComponent<TweenColor>().enabled=false;
				damage.color=Color.white;
			}
			transform.Find("Panel2/Angry").gameObject.SetActive((control.angry>=100));
			
			if(control.hp<=Mathf.CeilToInt(control.maxhp*0.3f)){
				UISprite sp=transform.Find("Panel2/HpBar/Foreground").GetComponent<UISprite>();
				sp.spriteName="enemy_a";
				TweenAlpha tweenAlpha=sp.gameObject.GetComponent<TweenAlpha>();
				if(tweenAlpha==null) {
					tweenAlpha=sp.gameObject.AddComponent<TweenAlpha>();
					// Player two's pulse is slower and deeper than player one's: 0.6s from alpha
					// 0.1, against 0.5s from 0.5.
					tweenAlpha.duration=0.6f;
					tweenAlpha.from=0.1f;
					tweenAlpha.to=1;
					tweenAlpha.style=UITweener.Style.PingPong;
					tweenAlpha.ResetToBeginning();
					tweenAlpha.enabled=true;
				}
			}else {
				UISprite sp=transform.Find("Panel2/HpBar/Foreground").GetComponent<UISprite>();
				sp.spriteName="HP_left";
				TweenAlpha tweenAlpha=sp.gameObject.GetComponent<TweenAlpha>();
				if(tweenAlpha!=null) {
					GameObject.DestroyImmediate(tweenAlpha);
				}
			}
			if(control.hp<Mathf.CeilToInt(control.maxhp*0.1f)){
				active2=true;
			}
		}

		if (active2) {
			this.activeTipsLtLabel(3f);
		} else if (active1) {
			this.activeTipsRtLabel(3f);
		}
	}

	/// <summary>
	/// A target with hp above 0 shows Panel3 with its HP ratio, plus a Cross marker at or below
	/// ceil(20% of maxhp); the target is read as a MonsterControl for its icon id. At hp 0 or less
	/// the panel is hidden.
	/// </summary>
	public void updateTargetHp(BaseControl target) {
		if (target.hp > 0) {
			if(target.hp<=Mathf.CeilToInt(target.maxhp*0.2f)) {
				transform.Find("Panel3/Head/Cross").gameObject.SetActive(true);
			}else {
				transform.Find("Panel3/Head/Cross").gameObject.SetActive(false);
			}
			transform.Find("Panel3").gameObject.SetActive(true);
			setSliderProgress ("Panel3/HpBar", target.hp / (float)target.maxhp);
			MonsterControl monster=target as MonsterControl;
			setSpriteName("Panel3/Head/Icon",Game.getIconFromMonster(monster.id));
		} else {
			transform.Find("Panel3").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Called when player two picks a vocation: hides the join prompt and shows Panel2 with full
	/// bars and the vocation's name and head icons.
	/// </summary>
	public void update2PVocation(int vocation){
		transform.Find("Join/2").gameObject.SetActive (false);
		transform.Find ("Panel2").gameObject.SetActive(true);
		setSliderProgress ("Panel2/HpBar", 1);
		setSliderProgress ("Panel2/MpBar", 1);
		InitConfigCareer cc=CareerFoundConfigData.getInstance().getCareerConfigByID(vocation);
		setSpriteName(transform,"Panel2/Name/Sprite",cc.icon_name+"_2");
		setSpriteName("Panel2/Head/Icon",Game.getIconFromCareer(vocation));
	}

	public void update1PVocation(int vocation){
		transform.Find("Join/1").gameObject.SetActive (false);
		transform.Find ("Panel").gameObject.SetActive(true);
		setSliderProgress ("Panel/HpBar", 1);
		setSliderProgress ("Panel/MpBar", 1);
		InitConfigCareer cc=CareerFoundConfigData.getInstance().getCareerConfigByID(vocation);
		setSpriteName(transform,"Panel/Name/Sprite",cc.icon_name+"_1");
		setSpriteName("Panel/Head/Icon",Game.getIconFromCareer(vocation));
	}

	/// <summary>
	/// Shows Join/(id+1) and hides one player panel: ids 0 and 2 hide Panel, any other id hides
	/// Panel2; id 1 shows Join/2 and hides Panel2.
	/// </summary>
	public void openJoin(int id){
		transform.Find ("Join/"+(id+1)).gameObject.SetActive(true);
		if (id == 2||id==0) {
			transform.Find ("Panel").gameObject.SetActive(false);
		} else {
			transform.Find("Panel2").gameObject.SetActive(false);
		}
	}

	public void activeTipsLtLabel(float duration) {
		transform.Find ("Tips/RtLabel").gameObject.SetActive (false);
		transform.Find ("Tips/LtLabel").gameObject.SetActive (true);
		// An earlier pending close is cancelled, so it cannot hide the newer tip early.
		CancelInvoke ("actionCloseTipsLtLabel");
		Invoke ("actionCloseTipsLtLabel", duration);
	}

	void actionCloseTipsLtLabel() {
		transform.Find ("Tips/LtLabel").gameObject.SetActive (false);
	}
	
	public void activeTipsRtLabel(float duration) {
		transform.Find ("Tips/LtLabel").gameObject.SetActive (false);
		transform.Find ("Tips/RtLabel").gameObject.SetActive (true);
		CancelInvoke ("actionCloseTipsRtLabel");
		Invoke ("actionCloseTipsRtLabel", duration);
	}
	
	void actionCloseTipsRtLabel() {
		transform.Find ("Tips/RtLabel").gameObject.SetActive (false);
	}

	/// <summary>
	/// Steps by idx, and any value past an end jumps to the other end: with 4 items, 3+1 goes to 0
	/// and 0-1 goes to 3. The icon sprite name is the two-digit 1-based index, so 0 gives 01.
	/// </summary>
	public void changeP1Selected(int idx) {
		ItemConfigItem[] items = ItemConfig.getInstance ().getAll ();
		this.P1Selected += idx;
		if (this.P1Selected < 0) {
			this.P1Selected = items.Length-1;
		} else if (this.P1Selected > items.Length-1) {
			this.P1Selected = 0;
		}
		setSpriteName ("Panel/Good/Panel/Icon",String.Format("{0:00}",this.P1Selected+1));
		updatePlayersSelectedCount ();
	}

	public void changeP2Selected(int idx) {
		ItemConfigItem[] items = ItemConfig.getInstance ().getAll ();
		this.P2Selected += idx;
		if (this.P2Selected < 0) {
			this.P2Selected = items.Length-1;
		} else if (this.P2Selected > items.Length-1) {
			this.P2Selected = 0;
		}
		setSpriteName ("Panel2/Good/Panel/Icon",String.Format("{0:00}",this.P2Selected+1));
		updatePlayersSelectedCount();
	}

	/// <summary>
	/// Labels show each picker's bag count. TopTips stays shown while either player's chosen item
	/// has a count above 0, and SetActive is called only when that state changes.
	/// </summary>
	public void updatePlayersSelectedCount() {
		ItemConfigItem[] items = ItemConfig.getInstance ().getAll ();
		Item item1 = Bag.findByType ((ItemType)items [this.P1Selected].type);
		bool active = item1.count > 0;
		setLabelText ("Panel/Good/Label", "x" + item1.count);
		Item item2 = Bag.findByType ((ItemType)items [this.P2Selected].type);
		setLabelText ("Panel2/Good/Label", "x" + item2.count);
		if (!active) {
			active = item2.count > 0;
		}
		if (active&&!transform.Find("TopTips").gameObject.activeSelf) {
			transform.Find("TopTips").gameObject.SetActive(true);
		} else if (!active&&transform.Find("TopTips").gameObject.activeSelf) {
			transform.Find("TopTips").gameObject.SetActive(false);
		}
	}

	public void updateGold() {
		setLabelText ("GoldLabel", Bag.gold.ToString ());
	}

	public void openPauseTips() {
		transform.Find ("PauseTips").gameObject.SetActive (true);
		transform.Find ("ConfirmTips").gameObject.SetActive (false);
	}

	public void openConfirmTips() {
		transform.Find ("PauseTips").gameObject.SetActive (false);
		transform.Find ("ConfirmTips").gameObject.SetActive (true);
	}

	/// <summary>
	/// Time.time stamps at which the matching CDTipsLabel closes, or 0 when none is pending.
	/// </summary>
	protected float closeCDTipsLabel1Ticket;
	protected float closeCDTipsLabel2Ticket;

	/// <summary>
	/// idx 0 means player one's panel and any other value player two's; a repeat call pushes the
	/// close to 2s past the new time.
	/// </summary>
	public void openCDTipsLabel(int idx) {
		if (idx == 0) {
			transform.Find("Panel/CDTipsLabel").gameObject.SetActive(true);
			closeCDTipsLabel1Ticket=Time.time+2;
		}else {
			transform.Find("Panel2/CDTipsLabel").gameObject.SetActive(true);
			closeCDTipsLabel2Ticket=Time.time+2;
		}
	}

	/// <summary>
	/// Builds a BuffItem under the chosen player's BuffList inside the ResourceHelper callback;
	/// Atk, Defend, Cri and Angry get icons 03 to 06, and other types keep the prefab icon. The
	/// attached HpPanelBuffAction stores buff and idx so removeBuff can find the entry, and the
	/// grid is told to reposition.
	/// </summary>
	public void addBuff(int idx,AttrBuff buf) {
		Transform tf=null;
		if (idx == 0) {
			tf=base.transform.Find ("Panel/BuffList");
		}else {
			tf=base.transform.Find ("Panel2/BuffList");
		}
		ResourceHelper.Instantiate ("Panel/BuffItem","Panel/BuffItem", (string name, UnityEngine.Object res) => {
			GameObject obj = addGameObjectToParent (tf, res, "Buff");
			switch(buf.type) {
			case ItemType.Atk:
				setSpriteName (obj.transform, "Panel/Icon", "03");
				break;
			case ItemType.Defend:
				setSpriteName (obj.transform, "Panel/Icon", "04");
				break;
			case ItemType.Cri:
				setSpriteName (obj.transform, "Panel/Icon", "05");
				break;
			case ItemType.Angry:
				setSpriteName (obj.transform, "Panel/Icon", "06");
				break;
			}

			HpPanelBuffAction action=obj.AddComponent<HpPanelBuffAction>();
			action.buff=buf;
			action.idx=idx;
			tf.GetComponent<UIGrid>().repositionNow=true;
		});
	}

	public void removeBuff(int idx,AttrBuff buf) {
		Transform tf=null;
		if (idx == 0) {
			tf=base.transform.Find ("Panel/BuffList");
		}else {
			tf=base.transform.Find ("Panel2/BuffList");
		}
		// Matches the first entry whose buff == the given one. DestroyImmediate removes it before
		// the grid repositions, and repositioning runs even when no entry matched.
		HpPanelBuffAction[] actions=tf.GetComponentsInChildren<HpPanelBuffAction>();
		HpPanelBuffAction action=Array.Find(actions,obj=>{
			return obj.buff==buf;
		});
		if(action!=null) {
			GameObject.DestroyImmediate(action.gameObject);
		}
		tf.GetComponent<UIGrid>().repositionNow=true;
	}
}
