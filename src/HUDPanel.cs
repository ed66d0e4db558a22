/*
 * Registers itself as the shared instance. On activation it marks itself persistent and non-modal,
 * so UIContainer hides it on close instead of destroying it.
 */
using UnityEngine;

public class HUDPanel : PanelBase {
	public static HUDPanel instance;

	void Start () {
	
	}

	void Awake () {
		instance = this;
	}

	void Update () {
	
	}
	
	public override void activePanel () {
		base.activePanel ();
		isPersisten = true;
		isModel = false;
	}
	
	public override void deactivePanel () {
		base.deactivePanel ();
	}
}
