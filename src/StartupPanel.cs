/*
 * Plays the versus intro. Half a second in it loads the "vs" effect under its "vs" child; two
 * seconds in it slides the Left and Right parts; four seconds in it closes. Once a PausePanel
 * instance exists, it closes itself early.
 */
using UnityEngine;
using System.Collections;

public class StartupPanel : PanelBase
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
        // Checked every frame, so the intro ends as soon as any PausePanel instance exists.
        if(PausePanel.instance != null)
        {
            UIContainer.getInstance().activePanel(transform.name, false);
        }
	}

	public override void activePanel()
	{
		base.activePanel();

		StartCoroutine(action());
	}

	IEnumerator action()
	{
        yield return new WaitForSeconds(0.5f);
		ResourceHelper.Instantiate("effect/vs", "effect/vs", (name, res) => {
			GameObject go = Instantiate(res) as GameObject;
			go.transform.name = "vs";
			go.transform.parent = transform.Find("vs");
			// Position and scale are copied from the prefab because assigning the parent keeps the
			// instance's world placement.
			go.transform.localPosition = (res as GameObject).transform.localPosition;
			go.transform.localScale = (res as GameObject).transform.localScale;
			go.transform.localEulerAngles = Vector3.zero;
		});

		yield return new WaitForSeconds(1.5f);
		
        TweenPosition tween = transform.Find("Left").GetComponent<TweenPosition>();
        Vector3 from = tween.from;
        // from and to are swapped on the component itself, so each run plays the reverse of the
        // previous run's direction.
        tween.from = tween.to;
        tween.to = from;
        tween.duration = 1.5f;
        tween.ResetToBeginning();
        tween.enabled = true;

        tween = transform.Find("Right").GetComponent<TweenPosition>();
        from = tween.from;
        tween.from = tween.to;
        tween.to = from;
        tween.duration = 1.5f;
        tween.ResetToBeginning();
        tween.enabled = true;

        yield return new WaitForSeconds(2f);

        UIContainer.getInstance().activePanel(transform.name, false);
	}

	public override void deactivePanel()
	{
		base.deactivePanel();

		// The spawned effect is named "vs" and sits under this panel's own "vs" child.
		Transform go = transform.Find("vs/vs");
		if(go != null)
		{
			Destroy(go.gameObject);
		}
	}
}
