/*
 * Shows the arena result screen. challengeResult stores both sides' ids, names and career type in
 * static fields, then asks the container to open this panel. activePanel then switches on and
 * activates the child settlement panel, which reads those fields. The statics must be filled
 * before the panel opens, because the child reads them during its own activation.
 */
using UnityEngine;

public class ArenaPanel : PanelBase
{
    public static ArenaPanel instance = null;
    public static int switchPanel = 1;
    public static bool mIsMatchChallenge = false; //跨服-帅选 - 竞技场战斗
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void Awake()
    {
        instance = this;
    }

    public override void activePanel()
    {
        base.activePanel();

        transform.Find("FIghtSttlementPanel").gameObject.SetActive(true);
		transform.Find("FIghtSttlementPanel").GetComponent<FIghtSttlementPanel>().activePanel();

        UIContainer.getInstance().resetPanelDepth(gameObject);


    }

    //跨服赛
    public static string mWinPlayerID = "";//胜利方playerid
    public static string mFailPlayerID = "";//失败方playerid
    public static string mMySelfName;
    public static string mOtherSideName;
    public static int mIOtherSideCareerType;
    /// <summary>
    /// otherSideCareerType defaults to 0 and is later looked up as a career id for the opponent's
    /// head icon.
    /// </summary>
    public static void challengeResult(string winPlayerID, string failPlayerID, string mySelfName, string otherSideName, int panel = 2, int otherSideCareerType = 0)
    {
        mWinPlayerID = winPlayerID;
        mFailPlayerID = failPlayerID;
        mMySelfName = mySelfName;
        mOtherSideName = otherSideName;
		mIOtherSideCareerType = otherSideCareerType;
        switchPanel = panel;
        UIContainer.getInstance().activePanel("ArenaPanel", true, true);
    }

    public override void deactivePanel()
    {
        base.deactivePanel();



    }
}
