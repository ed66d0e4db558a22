/*
 * Routes clicks on HUD buttons by object name: LB and RB step player one's item choice back or
 * forward, and LtLabel uses player one's selected bag item through InputPad.
 */
using UnityEngine;

using Schemas;
using Common;

public class HpPanelAction : MonoBehaviour
{
	// Use this for initialization
	void Start() {
	}
	
	// Update is called once per frame
	void Update() {
	}
	void OnClick() {
		switch (transform.name) {
		case "LB":
			HpPanel.instance.changeP1Selected(-1);
			break;
		case "RB":
			HpPanel.instance.changeP1Selected(1);
			break;
		case "LtLabel":
			ItemConfigItem[] items = ItemConfig.getInstance ().getAll ();
			
			Item item = Bag.findByType ((ItemType)items[HpPanel.instance.P1Selected].type);
			Game.playerObject.GetComponent<InputPad>().useItem(item);
			break;
		}
	}
}
