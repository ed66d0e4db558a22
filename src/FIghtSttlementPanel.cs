/*
 * Fills the arena settlement screen from ArenaPanel's static result fields and Arena's win
 * counters, choosing win or failure art for each side, then closes itself four seconds later. On
 * close it either leaves for the login scene once a side has two wins, or unprepares the arena and
 * returns through LoadingPanel.
 */
using UnityEngine;

public class FIghtSttlementPanel : PanelBase
{
	public static FIghtSttlementPanel instance = null;

	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void Awake ()
	{
		instance = this;
	}

	public override void activePanel()
	{
		base.activePanel();

		initPanel();
	}

	public override void deactivePanel()
	{
		base.deactivePanel();
	}

	public void closePanel()
	{
		//跨服切磋不返回
		if (Arena.win1p >= 2 || Arena.win2p >= 2)
		{
			Application.LoadLevel("LoginScene");
			return;
		}

		Arena.unprepare();
		UIContainer.getInstance().activePanel("ArenaPanel", false);
		UIContainer.getInstance().activePanel("LoadingPanel", true);
	}

	void initPanel()
	{
		int OtherSidePoint = 0;
		int MyselfPoint = 0;

		Schemas.InitConfigCareer myselfCareer = CareerFoundConfigData.getInstance().getCareerConfigByID(Game.player.getVocation());
		// When no career config matches, the head icon keeps whatever sprite it already had.
		if(myselfCareer != null)
		{
			setSpriteName ("Myself/Panel/HeadIcon", myselfCareer.icon_name + "_small");
		}
		Schemas.InitConfigCareer otherSideCareer = CareerFoundConfigData.getInstance().getCareerConfigByID(ArenaPanel.mIOtherSideCareerType);
		if(otherSideCareer != null)
		{
			setSpriteName ("OtherSide/Panel/HeadIcon", otherSideCareer.icon_name + "_small");
		}
		// The winner id is stored as a string, so the numeric player id is converted before
		// comparing; any mismatch, including an empty winner id, shows this player as the loser.
		if (ArenaPanel.mWinPlayerID == Game.player.getId().ToString()) {
			UIButton otherSideHeadIcon = transform.Find ("OtherSide/Panel/HeadIcon").GetComponent<UIButton> ();
			if(otherSideHeadIcon != null)
			{
				otherSideHeadIcon.isEnabled = false;
			}
			setSpriteName ("Myself/Panel/Frame", "icon_1");
			setSpriteName ("Myself/WinOrFail", "win");
			setSpriteName ("Myself/Sprite", "bg_2");
			setSpriteName ("OtherSide/WinOrFail", "failure");
			setSpriteName ("OtherSide/Sprite", "bg_3");
			setSpriteName ("OtherSide/Panel/Frame", "icon_2");

			setLabelText ("Myself/Point", "竞技点  " + MyselfPoint.ToString ());
			setLabelText ("OtherSide/Point", "竞技点  " + OtherSidePoint.ToString ());
		} else {
			UIButton myselfHeadIcon = transform.Find ("Myself/Panel/HeadIcon").GetComponent<UIButton> ();
			if(myselfHeadIcon != null)
			{
				myselfHeadIcon.isEnabled = false;
			}
			setSpriteName ("Myself/Panel/Frame", "icon_2");
			setSpriteName ("Myself/WinOrFail", "failure");
			setSpriteName ("Myself/Sprite", "bg_3");
			setSpriteName ("OtherSide/WinOrFail", "win");
			setSpriteName ("OtherSide/Sprite", "bg_2");
			setSpriteName ("OtherSide/Panel/Frame", "icon_1");

			setLabelText ("Myself/Point", "竞技点  " + OtherSidePoint.ToString ());
			setLabelText ("OtherSide/Point", "竞技点  " + MyselfPoint.ToString ());


		}

		// Shows the two win counters in order, e.g. "2:1".
		setLabelText ("Result", string.Format ("{0}:{1}", Arena.win1p, Arena.win2p));
		
		setLabelText ("Myself/Name", ArenaPanel.mMySelfName);
		setLabelText ("OtherSide/Name", ArenaPanel.mOtherSideName);
		// Invoke runs on scaled time, so the four-second close waits longer while timeScale is
		// lowered.
		Invoke ("closePanel", 4f);

	}

}
