/*
 * Routes clicks on the 1P selection screen to the controller's static instance. PanelA enters,
 * PanelB quits, and a CharacterListItem button selects its slot.
 */
using UnityEngine;

public class SelectCharacterPanel1PPanelAction:MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	void OnClick()
	{
		switch(transform.name){
			case "PanelA":
					SelectCharacterPanel1PPanel.instance.enter();
					break;
			case "PanelB":
					SelectCharacterPanel1PPanel.instance.quit();
					break;
				default:
						if (transform.name.StartsWith("CharacterListItem"))
					{
						// The numeric suffix is the slot index, so "CharacterListItem03" selects
						// 3.
						int index = int.Parse (transform.name.Substring ("CharacterListItem".Length));
						SelectCharacterPanel1PPanel.instance.selectPlayer (index);						
					}
					break;
		}
		
	}
}
