/*
 * Routes clicks by the clicked object's name to ModePanel.instance: the tip buttons open the shop,
 * code entry or SettingPanel, PanelA and PanelB enter or quit, and Mode1 to Mode3 select indexes 0
 * to 2. Any other name does nothing.
 */
using UnityEngine;
using Common;
using Schemas;

public class ModePanelAction : MonoBehaviour {	
	// Use this for initialization
	void Start() {
	}

	// Update is called once per frame
	void Update() {
	}
	void OnClick() {
		switch (transform.name) {
		case "L1Tips":
			ModePanel.instance.enterShop();
			break;
		case "R1Tips":
			ModePanel.instance.enterCode();
			break;
		case "R2Tips":
			UIContainer.getInstance().activePanel("SettingPanel", true, true, true);
			break;
		case "PanelA":
			ModePanel.instance.enter();
			break;
		case "PanelB":
			ModePanel.instance.quit();
			break;
		case "Mode1":
			ModePanel.instance.select(0);
			break;
		case "Mode2":
			ModePanel.instance.select(1);
			break;
		case "Mode3":
			ModePanel.instance.select(2);
			break;
		}
	}


}
