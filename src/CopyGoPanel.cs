/*
 * Shows a short direction cue: activation reveals the Left child when the static isToLeft flag is
 * set and the Right child otherwise, then closes itself through UIContainer after three seconds.
 * Deactivation resets isToLeft to false, so a caller must set it again before each activation that
 * should point left.
 */
using UnityEngine;

public class CopyGoPanel : PanelBase {

    public static bool isToLeft = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void activePanel()
    {
        base.activePanel();

        isModel = false;
        isPersisten= false;

        if (isToLeft)
        {

            transform.Find("Left").gameObject.SetActive(true);
            transform.Find("Right").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Left").gameObject.SetActive(false);
            transform.Find("Right").gameObject.SetActive(true);
        }

        Invoke("close", 3f);
    }

    void close()
    {

        UIContainer.getInstance().activePanel(transform.name, false);
    }


    public override void deactivePanel()
    {
        base.deactivePanel();
        isToLeft = false;

    }
}
