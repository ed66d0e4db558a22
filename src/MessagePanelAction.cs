/*
 * Forwards an NGUI OnClick to the shared MessagePanel, choosing confirm or cancel by this button's
 * name; other names do nothing.
 */
using UnityEngine;

public class MessagePanelAction : MonoBehaviour {

	void Start () {
	}

	void Update () {
	}
	
	void OnClick () {
		switch(transform.name) {
		case "CancelButton":
			MessagePanel.instance.cancel();
			break;
		case "ConfirmButton":
			MessagePanel.instance.confirm();
			break;
		}
	}
}
