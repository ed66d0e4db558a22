/*
 * Shows a two-option menu for the static equip item chosen in the shop: Option01 equips or
 * unequips it, and Option02 opens strengthening in QiangHuaPanel. equip must be set before
 * activation, each action runs 0.1s after it is chosen, and deactivation hands input back to
 * ShopPanel.
 */
using UnityEngine;
using Common;
using Schemas;

public class EquipMenuPanel : PanelBase {
	public static EquipMenuPanel instance;
	public static Equip equip;

	// Use this for initialization
	void Start() {

	}

	void Awake() {
		EquipMenuPanel.instance=this;
	}

	protected int index;
	// Update is called once per frame
	void Update() {
		if (Game.isUpArrow()) {
			if(index>0) {
				index--;
				transform.Find("Grid/"+string.Format("Option{0:00}",(index+1))).GetComponent<UIToggle>().value=true;
			}
		} else if (Game.isDownArrow()) {
			// index is zero-based while options are named from Option01, so index+2 names the next
			// option; at index 0 it checks Option02 and moves only if that option's collider is
			// enabled.
			if(index<transform.Find("Grid").childCount-1&&transform.Find("Grid/"+string.Format("Option{0:00}",(index+2))).collider.enabled) {
				index++;
				transform.Find("Grid/"+string.Format("Option{0:00}",(index+1))).GetComponent<UIToggle>().value=true;
			}
		} else if (Game.isSelectKeyUp()) {
			switch(index) {
			case 0:
				equipOrUnequip();
				break;
			case 1:
				qiangHua();
				break;
			}
		} else if (Game.isBKeyUp()) {
			OnClick();
		}
	}

	public override void activePanel() {
		base.activePanel();
		index = 0;
		transform.localPosition = Vector3.zero;
		EquipConfigEquip ec=EquipConfig.getInstance().findById(int.Parse(equip.id));
		if (equip.equip) {
			setLabelText("Grid/Option01/Label", "卸下");
		} else {
			setLabelText("Grid/Option01/Label", "装备");
		}
		// Only config type 3 can be strengthened; for other types Option02 turns grey and
		// unclickable, and the down arrow skips it too.
		if (ec.type != 3) {
			transform.Find("Grid/Option02/Label").GetComponent<UILabel>().color=Color.gray;
			transform.Find("Grid/Option02").collider.enabled=false;
		}
	}

	public override void deactivePanel() {
		base.deactivePanel();
		// Stamps Game.last_key_ticket 0.2s past the current real time before ShopPanel takes input
		// back.
		Game.last_key_ticket = Time.realtimeSinceStartup + 0.2f;
		ShopPanel.instance.need_input = true;
	}

	void actionEquipOrUnequip() {
		ShopPanel.instance.buyEquip (false);
		OnClick ();
	}
	
	void actionQiangHua() {
		QiangHuaPanel.equip = equip;
		UIContainer.getInstance().activePanel("QiangHuaPanel", true, true);
		UIContainer.getInstance().activePanel(transform.name, false, false);
	}

	public void equipOrUnequip() {
		Invoke ("actionEquipOrUnequip", 0.1f);
	}

	public void qiangHua() {
		Invoke ("actionQiangHua", 0.1f);
	}
	
	public void OnClick() {
		UIContainer.getInstance().activePanel(transform.name, false, false);
	}
}
