/*
 * Attached to each option button: a click selects the matching option by the object's name and
 * records the real time. Update then confirms the pause menu once 0.05 s of real time has passed.
 */
using UnityEngine;

public class PausePanelAction : MonoBehaviour
{
	protected float select_time = 0;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(select_time > 0){
			// Real time is used because the pause menu sets timeScale to 0, which would freeze
			// scaled timers.
			if (Time.realtimeSinceStartup - select_time >= 0.05f)
			{
				action();
			}
		}
	}

	void action()
	{
		PausePanel.instance.confirm();
	}

	void OnClick()
	{
		switch(transform.name)
		{
		case "Option01":
			PausePanel.instance.option_index = 0;
			PausePanel.instance.updateOption();
			break;
		case "Option02":
			PausePanel.instance.option_index = 1;
			PausePanel.instance.updateOption();
			break;
		case "Option03":
			PausePanel.instance.option_index = 2;
			PausePanel.instance.updateOption();
			break;
		case "Option04":
			PausePanel.instance.option_index = 3;
			PausePanel.instance.updateOption();
			break;
		case "Option05":
			PausePanel.instance.option_index = 4;
			PausePanel.instance.updateOption();
			break;
		case "Option06":
			PausePanel.instance.option_index = 5;
			PausePanel.instance.updateOption();
			break;
		}

		select_time = Time.realtimeSinceStartup;
	}
}
