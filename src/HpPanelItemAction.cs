using UnityEngine;

using Schemas;
using Common;

public class HpPanelItemAction : MonoBehaviour
{
	public Item item;
	// Use this for initialization
	void Start() {
	}
	
	// Update is called once per frame
	void Update() {
	}
	/// <summary>
	/// The count is read after useItem. When it reaches zero, the list is rebuilt.
	/// </summary>
	void OnClick() {
		Game.playerObject.GetComponent<InputPad>().useItem(item);
		if (item.count > 0) {
			PanelBase.setLabelText(transform,"Label","x"+item.count);
		}else {
			HpPanel.instance.initGoods();
		}
	}
}
