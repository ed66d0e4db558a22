/*
 * Hosts the character-selection screen. When it is shown, it enables either the "1P" or the "2P"
 * child, depending on Game.playerType, and attaches that child's controller. Awake publishes
 * instance so the 1P controller can call updatePlayerType.
 */
using UnityEngine;
using Schemas;

public class SelectCharacterPanel:PanelBase
{
	public static SelectCharacterPanel instance;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	void Awake(){
		instance=this;
	}
	// Update is called once per frame
	void Update ()
	{
	}
	//show
	public override void activePanel ()
	{
		base.activePanel();
		isModel=true;
		isPersisten=false;
		if(Game.playerType==GamePlayerType.P1){
			transform.Find("1P").gameObject.SetActive(true);
			transform.Find("1P").gameObject.AddComponent<SelectCharacterPanel1PPanel>().init();
		}else{
			transform.Find("2P").gameObject.SetActive(true);
			transform.Find("2P").gameObject.AddComponent<SelectCharacterPanel2PPanel>().init();
		}
	}
	
	public override void deactivePanel ()
	{
		base.deactivePanel ();
	}
	public void updatePlayerType(GamePlayerType type)
	{
		// Returns at once when the type is unchanged. Switching to P1 only updates
		// Game.playerType.
		if(Game.playerType==type)
			return;
		Game.playerType=type;
		if(type==GamePlayerType.P2){
			// deinit stops the 1P countdown and clears the preview model before the 2P view takes
			// over.
			transform.Find("1P").GetComponent<SelectCharacterPanel1PPanel>().deinit();
			transform.Find("1P").gameObject.SetActive(false);
			transform.Find("2P").gameObject.SetActive(true);
			transform.Find("2P").gameObject.AddComponent<SelectCharacterPanel2PPanel>().init();
		}
	}

}
