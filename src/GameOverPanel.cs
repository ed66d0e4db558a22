/*
 * On activation, loads the effect/tongguan prefab through ResourceHelper and parents a copy under
 * this panel at zero local position and rotation, keeping the prefab's scale; four seconds later
 * it disables any live Zone and loads LoginScene.
 */
using UnityEngine;
using Schemas;

public class GameOverPanel : PanelBase {

	// Use this for initialization
    public static int round=0;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public override void activePanel()
    {
        base.activePanel();


        ResourceHelper.Instantiate("effect/tongguan", "effect/tongguan", delegate(string name, UnityEngine.Object res)
        {

            GameObject go = Instantiate(res) as GameObject;
            go.transform.name = "tongguan";
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = (res as GameObject).transform.localScale;
        });

        Invoke("close", 4f);
    }

    void close()
    {

        // Zone.instance can be null when no zone is present, so it is only disabled when it
        // exists.
        if (Zone.instance != null)
        {
            Zone.instance.enabled = false;
        }

        Application.LoadLevel("LoginScene");
    }

    public override void deactivePanel()
    {
        base.deactivePanel();
    }
}
