using UnityEngine;
using Schemas;

public class CopyPanelAction : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnClick()
    {
        // The behaviour depends on this object's name: PanelA enters and PanelB quits.
        switch (transform.name)
        {
            case "PanelA":
                // Relies on CopyPanel.instance, which CopyPanel's Awake sets.
                CopyPanel.instance.enter();
                break;
            case "PanelB":
                CopyPanel.instance.quit();
                break;
        }
    }
}
