/*
 * Shows a win or failure result, chosen by the static win flag at activation time. A win loads the
 * win effect through the callback loader, parents it under this panel and tweens it from unit
 * scale to the prefab's own scale over 0.5 seconds. A failure shows the Failure child and fades it
 * in over one second.
 */
using UnityEngine;

public class CopyResultPanel : PanelBase {
	public static bool win = false;
	public static OnButtonClick delegateFinish;

	void Start () {
	}

	void Update () {
	}

	public override void activePanel ()
	{
		base.activePanel ();

		TweenAlpha ta = null;
		if (win) {
			transform.Find("Failure").gameObject.SetActive(false);

			ResourceHelper.Instantiate ("effect/win_effect", "effect/win_effect", (name, res) => {
				GameObject f1 = GameObject.Instantiate(res) as GameObject;
				f1.transform.name = "win";
				f1.transform.parent = transform;
				f1.transform.localPosition = Vector3.zero;
				f1.transform.localEulerAngles = Vector3.zero;
				f1.transform.localScale = (res as GameObject).transform.localScale;

				TweenScale ts = f1.AddComponent<TweenScale> ();
				ts.from = Vector3.one;
				ts.to = f1.transform.localScale;
				ts.duration = 0.5f;
				ts.enabled = true;

			},true, false);
		} else {
			transform.Find("Failure").gameObject.SetActive(true);

			ta = transform.Find("Failure").gameObject.AddComponent<TweenAlpha> ();
			ta.from = 0.0f;
			ta.to = 1.0f;
			ta.duration = 1.0f;
			ta.ResetToBeginning ();
			ta.enabled = true;
		}


		// The five second timer runs in both cases. finish calls delegateFinish before it closes
		// the panel, and closing runs deactivePanel, which clears the delegate, so it must be set
		// again before each activation.
		Invoke ("finish", 5.0f);
	}

	public override void deactivePanel ()
	{
		base.deactivePanel ();
		delegateFinish = null;
	}

	void finish(){
		if(delegateFinish != null) {
			delegateFinish();
		}
		UIContainer.getInstance().activePanel(transform.name, false); 
	}
}
