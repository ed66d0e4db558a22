/*
 * Takes an activation code as a sequence of up to 12 controller presses and checks it with
 * ActivateCode. Update polls the pad each frame, except while MessagePanel is open. Each press is
 * added to keys as a digit from 0 to 7 and shown as an icon in the Code grid. A valid code adds HP
 * and MP items and 1000 gold to Bag and saves the config. need_input decides whether presses are
 * still recorded; when it is false, only quit still works.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputCodePanel:PanelBase
{
	public static InputCodePanel instance;
	
	protected bool need_input=true;
	public List<int> keys=new List<int>();
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Returning early here lets the dialog take the keys, so pressing confirm on it does not
		// also run verify.
		if(UIContainer.getInstance().isPanelActive("MessagePanel"))
			return;
		if(need_input)
		{
			//返回
			if(Game.isQuitKeyUp())
			{
				MessagePanel.title="是否放弃输入,返回上一级?";
				MessagePanel.reset();
				MessagePanel.delegateConfirmButtonClick=delegate()
				{
					close();
				};
				UIContainer.getInstance().activePanel("MessagePanel",true,true,true,false,false,false);
			}else if(Game.isSelectKeyUp()){
				//确定
				SoundManager.getInstance().play(UIContainer.getInstance().gameObject,"ui_confirm",false,false,true,1f,false);
				verify();
			}else if(Game.isL1KeyUp()||Game.isL2KeyUp()){
				//回退
				backKey();
			}else if(Game.isLeftArrow())
			{
				// Each digit indexes the icon names in addKey and is appended to the code string.
				// Up gives 2, so it shows the "up" icon and adds "2".
				addKey(0);
			}else if(Game.isRightArrow())
			{
				addKey(1);
			}else if(Game.isUpArrow())
			{
				addKey(2);
			}else if(Game.isDownArrow())
			{
				addKey(3);
			}else if(Game.isAKeyUp())
			{
				addKey(4);
			}else if(Game.isBKeyUp())
			{
				addKey(5);
			}else if(Game.isXKeyUp())
			{
				addKey(6);
			}else if(Game.isYKeyUp())
			{
				addKey(7);
			}
		}
		else
		{
			if(Game.isQuitKeyUp())
			{
				close();
			}

		}
		
	}
	void backKey()
	{
		if(keys.Count==0)
			return;
		Transform codeTran=transform.Find("Code");
		// Items are named by the count at the time they were added, so the newest item is always
		// Item{Count}. With three keys, Item03 is destroyed and then the list shrinks.
		DestroyImmediate(codeTran.Find(string.Format("Item{0:00}",keys.Count)).gameObject);
		keys.RemoveAt(keys.Count-1);
		// Reopens input after a full 12-key code had locked it.
		need_input=true;
	}
	void addKey(int code)
	{
		if(keys.Count>=12)
			return;
		keys.Add(code);
		string[] names=new string[]{"left","right","up","down","A","B","X","Y"};
		// The name uses the count after the Add, so the first item is Item01, matching the name
		// backKey looks for.
		GameObject item=addGameObjectToParent(transform.Find("Code"),"panel/InputCodeItem",string.Format("Item{0:00}",keys.Count));		
		setSpriteName(item.transform,"Panel/Icon",names[code]);
		TweenScale tween=item.transform.Find("Panel").gameObject.AddComponent<TweenScale>();
		tween.from=Vector3.zero;
		// The icon pops in from zero up to the prefab's own scale.
		tween.to=item.transform.Find("Panel").localScale;
		tween.duration=0.5f;
		tween.ResetToBeginning();
		tween.enabled=true;
		transform.Find("Code").GetComponent<UIGrid>().repositionNow=true;
		
		// The twelfth key locks input and verifies at once, without waiting for confirm.
		if(keys.Count>=12){
			need_input=false;
			verify();
		}
	}
		
	//show
	public override void activePanel ()
	{ 
		base.activePanel();
		isModel=true;
		isPersisten=false;
		setLabelText("TipsLabel",ActivateCode.lastCode);
	}
	
	public override void deactivePanel ()
	{
		base.deactivePanel ();
	}
	void close ()
	{
		UIContainer.getInstance().activePanel(transform.name,false,false,true,false,false,false);
		UIContainer.getInstance().activePanel("ModePanel",true,false,true,false,false,false);
				
	}
	void verify ()
	{
		// When a code has already been used, only a tip is shown and the entered keys are not
		// checked.
		if (ActivateCode.hasUsedCode()) {
			setLabelText ("TipsLabel", StringUtil.ACTIVE_CODE_HAS_USED);
		} else {
			// Left, up and A, for example, build the string "024".
			string keyStr = string.Empty;
			for (int i=0; i<keys.Count; i++) {
				keyStr += keys [i].ToString ();
			}
			if (ActivateCode.useCode (keyStr)) {			
				setLabelText ("TipsLabel", StringUtil.ACTIVE_CODE_USED);
				Bag.updateCount (ItemType.Hp, 5);
				Bag.updateCount (ItemType.Mp, 3);
				Bag.gold += 1000;
				Config.saveFile ();

				// Input is locked after success, so only the dialog's buttons or quit remain, and
				// both dialog buttons close the panel.
				need_input = false;
				MessagePanel.title = "校验成功，获得丰厚礼包";
				MessagePanel.reset ();
				MessagePanel.delegateCancelButtonClick = delegate() {
					close ();
				};
				MessagePanel.delegateConfirmButtonClick = delegate() {
					close ();
				};
				UIContainer.getInstance ().activePanel ("MessagePanel", true, true, true, false, false, false);
			} else {
				// A wrong code leaves the keys in place, so the player can back up with L1 or L2
				// and correct them.
				need_input = true;
				setLabelText ("TipsLabel", StringUtil.ACTIVE_CODE_INCORRECT);
			}
		}
		//根据验证结果显示提示文本，并且播放动画
		transform.Find("TipsLabel").gameObject.SetActive(true);
		// The fade is restarted on every verify, so the tip replays even when its text has not
		// changed.
		transform.Find("TipsLabel").GetComponent<TweenAlpha>().ResetToBeginning();
		transform.Find("TipsLabel").GetComponent<TweenAlpha>().enabled=true;
			
	}
}
