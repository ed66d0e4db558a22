using UnityEngine;

public class SettingPanelAction : MonoBehaviour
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
	/// Buttons are told apart by object name; any other name does nothing.
	/// </summary>
	void OnClick()
	{
		switch(transform.name)
		{
		case "CloseButton":
			SettingPanel.instance.close();
			break;
		case "ConfirmButton":
			SettingPanel.instance.confirm();
			break;
		}
	}
}
