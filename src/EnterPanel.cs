/*
 * Runs the title screen: on start it calls SdkUtil setup, assigns the two player ids and starts
 * the login music. Activating it clears the Model, Model1 and Model2 holders and plays spark and
 * logo effects, after which input opens. A select press, or a click routed by EnterPanelAction to
 * enter, sets up challenge mode for player one and hands over to ModePanel. Deactivating scales
 * and fades the logo away and removes the spark.
 */
using UnityEngine;
using Common;
using Schemas;
using Vxinyou;

public class EnterPanel : PanelBase {
	// Use this for initialization
	void Start() {
		SdkUtil.init();
		SdkUtil.regMsgHd("EnterPanel");

		Game.player.setId (0);
		Game.player2.setId (1);

		MusicManager.prepare ();
		MusicManager.getInstance ().play ("login_bg2",true,0.3f);
	}

	public bool need_input = false;

	/// <summary>
	/// Set in Awake so EnterPanelAction can call enter on the live panel.
	/// </summary>
	public static EnterPanel instance;

	void Awake() {
		instance = this;
	}

	// Update is called once per frame
	void Update() {
		// Stays false until actionFinish runs, about 1.95s after activation, and a select press
		// sets it back to false.
		if (!need_input) return;
		if (Game.isQuitKeyUp()) {
			Game.exitGame();
		} else if (Game.isSelectKeyUp()) {
			SoundManager.getInstance().play(UIContainer.getInstance().gameObject, "ui_confirm");
			// Delays by 1s so the confirm sound can play first; input stops at once, so the press
			// queues one call.
			need_input = false;
			Invoke("enter",1f);
		}
	}

	public override void activePanel() {
		base.activePanel();
		Application.runInBackground = true;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        PanelBase.clearGameObjects(GameObject.Find("Model").transform);
        PanelBase.clearGameObjects(GameObject.Find("Model1").transform);
        PanelBase.clearGameObjects(GameObject.Find("Model2").transform);

		this.setLabelText ("VersionLabel","欢迎进入铠甲勇士拿瓦 v"+Config.version);

        this.isModel = true;
		this.isPersisten = false;

		Invoke ("actionSpark", 0.95f);
	}

	private void actionSpark() {
		Invoke ("actionFinish", 1f);
		
		// Both copies are named so deactivePanel can find them with GameObject.Find; the spark
		// keeps the prefab's rotation while the logo's is reset to zero.
		ResourceHelper.Instantiate ("effect/spark_effect","effect/spark_effect",(name,res)=>{
			GameObject obj=Object.Instantiate(res) as GameObject;
			obj.transform.name="spark";
			obj.transform.localPosition=(res as GameObject).transform.localPosition;
			obj.transform.localScale=Vector3.one;
			obj.transform.localEulerAngles=(res as GameObject).transform.localEulerAngles;
		});
		ResourceHelper.Instantiate ("effect/logo_effect","effect/logo_effect",(name,res)=>{
			GameObject obj=Object.Instantiate(res) as GameObject;
			obj.transform.name="logo";
			obj.transform.localPosition=(res as GameObject).transform.localPosition;
			obj.transform.localScale=Vector3.one;
			obj.transform.localEulerAngles=Vector3.zero;
		});
	}

	private void actionFinish() {
		this.need_input = true;
	}

	public override void deactivePanel() {
		base.deactivePanel ();
		// The logo grows from scale 1 to 1.4 over 1s while its fire/LOGO child fades to alpha 0,
		// and a DelayDestroyObjectAction with duration 1 removes it; a reused TweenScale is reset
		// so it replays from the start.
		GameObject obj = GameObject.Find ("logo");
		if (obj != null) {
			TweenScale tween=obj.GetComponent<TweenScale>();
			if(tween==null) {
				tween=obj.AddComponent<TweenScale>();
			}
			tween.from=Vector3.one;
			tween.to=Vector3.one*1.4f;
			tween.duration=1;
			tween.ResetToBeginning();
			tween.enabled=true;
			tween.callWhenFinished="finishSparkle";
			tween.eventReceiver=gameObject;

			DelayDestroyObjectAction action =obj.AddComponent<DelayDestroyObjectAction>();
			action.duration=1;
			action.enable ();

			SpriteAlphaAction sa=obj.transform.Find("fire/LOGO").gameObject.AddComponent<SpriteAlphaAction>();
			sa.to=0;
			sa.duration=1;
			sa.enable ();
		}
		// The spark is removed at once, with no animation.
		obj = GameObject.Find ("spark");
		if(obj!=null) {
			Object.Destroy(obj);
		}
	}

	/// <summary>
	/// Clears need_input itself because a click can call this directly. It then sets player one,
	/// challenge mode and cleared pass flags, and deactivates this panel before activating
	/// ModePanel.
	/// </summary>
	public void enter() {
		this.need_input = false;
		Game.playerType = GamePlayerType.P1;
		LoadingPanel.type = LoadingEventType.EnterCopy;
		Game.gameMode = GameModeType.Challege;
		Game.pass = false;
		Game.hasFinishAll = false;
		UIContainer.getInstance().activePanel(transform.name, false, false);
		UIContainer.getInstance().activePanel("ModePanel", true, false);
	}

    void OnGUI()
    {
    }
}
