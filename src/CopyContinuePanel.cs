/*
 * Registers itself as the shared instance on Awake and leaves activation and deactivation to
 * PanelBase.
 */
using UnityEngine;

public class CopyContinuePanel : PanelBase {
	public static CopyContinuePanel instance;

	void Start () {
	
	}

	void Awake () {
		instance = this;
	}

	public override void activePanel ()
	{
		base.activePanel ();
	}
	
	public override void deactivePanel ()
	{
		base.deactivePanel ();
	}
}
