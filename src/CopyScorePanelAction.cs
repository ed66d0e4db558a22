using UnityEngine;

public class CopyScorePanelAction:MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	/// <summary>
	/// Clicks are routed by the clicked object's name, so renaming the button breaks this case.
	/// </summary>
	void OnClick()
	{
		switch(transform.name)
		{
		case "CloseBtn":
			UIContainer.getInstance().activePanel("CopyScorePanel",false,false,true,false,false,false);
			Application.LoadLevel("SelectCopyScene");	
			break;
		}
	}
}
