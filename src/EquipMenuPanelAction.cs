using UnityEngine;
using Common;
using Schemas;

public class EquipMenuPanelAction : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Both options go through the panel's delayed handlers, the same path the keyboard uses.
	/// </summary>
	void OnClick() {
		switch (transform.name) {
		case "Option01":
			EquipMenuPanel.instance.equipOrUnequip();
			break;
		case "Option02":
			EquipMenuPanel.instance.qiangHua();
			break;
		}
	}
	
}
