using UnityEngine;
using Common;
using Schemas;

public class EnterPanelAction : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Dispatches on the object's name: PanelA confirms, PanelB exits the game.
	/// </summary>
	void OnClick() {
		switch (transform.name) {
		case "PanelA":
			EnterPanel.instance.enter();
			break;
		case "PanelB":
			Game.exitGame();
			break;
		}
	}
	
}
