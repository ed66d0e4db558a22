/*
 * Shows a round label built from the static round counter, fades it in over 1s, holds it, fades it
 * out and then deactivates the panel.
 */
using UnityEngine;
using Common;
using Schemas;

public class RoundPanel : PanelBase {
	public static int round=0;
	// Use this for initialization
	void Start() {
	}

	// Update is called once per frame
	void Update() {

	}
	public override void activePanel() {
		base.activePanel();
		this.isModel = false;
		this.isPersisten = false;
		this.setLabelText("Label", "A" + round + "B");
		TweenAlpha tween=transform.Find("Label").gameObject.AddComponent<TweenAlpha>();
		tween.from=0;
		tween.to=1;
		tween.duration=1;
		tween.ResetToBeginning();
		tween.enabled=true;
		// The fade-out starts 3s after activation, 2s after the fade-in ends; close follows 1s
		// later, so the panel is gone at 4s.
		Invoke("fadeOut",3);
	}
	void fadeOut() {
		TweenAlpha tween=transform.Find("Label").GetComponent<TweenAlpha>();
		tween.from=1;
		tween.to=0;
		tween.duration=1;
		tween.ResetToBeginning();
		tween.enabled=true;
		Invoke("close",1);
	}
	void close() {
		UIContainer.getInstance().activePanel(transform.name, false, false);
	}

	public override void deactivePanel() {
		base.deactivePanel();
	}
}
