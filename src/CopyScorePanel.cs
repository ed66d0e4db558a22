/*
 * Shows the end-of-stage score screen and, five seconds later, routes the player onward. The
 * values it shows come from three static fields. Clear time picks a letter grade and a gold
 * figure. finish then opens GameOverPanel once every map is done, and otherwise loads
 * SelectCopyScene.
 */
using UnityEngine;
using Vallevex;

public class CopyScorePanel : PanelBase
{
	public static CopyScorePanel instance;
	/// <summary>
	/// Formatted with "0.00" and a literal "%" appended, so the value is already a percentage: 12.5
	/// shows as "12.50%".
	/// </summary>
	public static float mfcontinuSkillRote=0.0f;
	public static int mIhightDoubleHit=0;
	public static int mIclearanceTime=0;
	public CopyScorePanel()
	{
		
	}
	void Awake(){
		instance = this;
	}
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	//show
	public override void activePanel ()
	{
		base.activePanel ();
		initPanel(1000,3);
	}
	public override void deactivePanel ()
	{
		base.deactivePanel ();
	}
	public void initPanel(int exp,int starCount)
	{
		//连击技能花费的百分比
		
		setLabelText("ScroeInfo/ContinuSkillRote/Value",mfcontinuSkillRote.ToString("0.00")+"%");
		//最大连击数
		setLabelText("ScroeInfo/HightDoubleHit/Value",mIhightDoubleHit.ToString());
		//通关时间
		setLabelText("ScroeInfo/ClearanceTime/Value",TimeUtil.secondsToString(mIclearanceTime));
		//根据时间得到的评定级别
		string level = "c";
		int goldaward = 0;
		// The bands are inclusive upper limits in seconds. For example, 100 fails the 60, 75 and
		// 90 tests and passes 120, giving grade "a" and 20 gold.
		if(mIclearanceTime<=60){
			level = "sss";	
			goldaward = 50;
		}else if(mIclearanceTime<=75){
			level = "ss";
			goldaward = 35;
		}else if(mIclearanceTime<=90){
			level = "s";
			goldaward = 25;
		}else if(mIclearanceTime<=120){
			level = "a";
			goldaward = 20;
		}else if(mIclearanceTime<=150){
			level = "b";	
			goldaward = 15;
		}else if(mIclearanceTime<=180){
			level = "c";
			goldaward = 10;
		}else{
			level = "d";	
			goldaward = 5;
		}
		// The grade string is used directly as the sprite name, so the atlas needs sprites named
		// sss, ss, s, a, b, c and d.
		setSpriteName ("Sprite", level);
		// The grade's gold figure is only written into this label after Zone.gold.
		setLabelText("ScroeInfo/Gold/Value",Zone.gold.ToString()+"   副本奖励:"+goldaward);
		
		Transform starsTrans=transform.Find("Starts");

		// The delay gives the player five seconds to read the scores before finish changes panel
		// or scene.
		Invoke ("finish", 5.0f);
	}
	private void finish(){
		if (Game.pass) {
			//进入下个地图,需要评定是否所有地图都已经完成.
			if(Game.hasFinishAll){
				
				UIContainer.getInstance().activePanel(transform.name,false,false,true,false,false,false);
				UIContainer.getInstance().activePanel("GameOverPanel",true,true,true,false,false,false);
				// Cleared so that a later pass does not open GameOverPanel again.
				Game.hasFinishAll=false;
			}else{
				Application.LoadLevel("SelectCopyScene");
			}
		}else{
			Application.LoadLevel("SelectCopyScene");
		}
	}
}
