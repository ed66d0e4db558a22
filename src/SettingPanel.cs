/*
 * Settings dialog with music and sound toggles and a confirm row, moved through by arrow keys. It
 * freezes game time while open, commits the toggles to Config only on confirm, and on close runs a
 * one-shot closeDelegate.
 */
using UnityEngine;

public class SettingPanel : PanelBase
{
	public static SettingPanel instance = null;
	public static OnButtonClick closeDelegate;

	public int index = 0;
	// Use this for initialization
	void Start ()
	{
	}

	void Awake()
	{
		instance = this;
	}
	// Update is called once per frame
	void Update ()
	{
		if(Game.isUpArrow())
		{
			// Unlike the pause menu, the index is clamped to 0–2 instead of wrapping.
			if(index > 0)
			{
				index--;
				updateOptions();
			}
			
		}
		else if(Game.isDownArrow())
		{
			if(index < 2)
			{
				index++;
				updateOptions();
			}
		}
		else if(Game.isSelectKeyUp(false))
		{
			switch (index)
			{
			case 0:
                UIToggle toggle = transform.Find("List/Option1/Toggle").GetComponent<UIToggle>();
                toggle.value = !toggle.value;
				break;
			case 1:
                toggle = transform.Find("List/Option2/Toggle").GetComponent<UIToggle>();
                toggle.value = !toggle.value;
				break;
			case 2:
				confirm();
				break;
			}
			
		}
	}

	void updateOptions()
	{
		for(int i = 0; i < transform.Find("List").childCount; i++)
		{
			transform.Find("List").GetChild(i).Find("Flag").gameObject.SetActive(false);
		}

		// Row names are one-based, e.g. index 2 marks "List/Option3".
		Transform t = transform.Find("List/Option" + (index+1));
		t.Find("Flag").gameObject.SetActive(true);
	}

	public override void activePanel()
	{
		base.activePanel();

		Time.timeScale = 0f;
        // Toggles are reloaded from Config each time the panel opens, so changes left behind by
        // close() without confirm are discarded.
        transform.Find("List/Option1/Toggle").GetComponent<UIToggle>().value = Config.music;
        transform.Find("List/Option2/Toggle").GetComponent<UIToggle>().value = Config.sound;
	}
	
	public override void deactivePanel()
	{
		base.deactivePanel();
		Time.timeScale = 1f;

		if(closeDelegate != null)
		{
			closeDelegate();
		}
		// Cleared after the call so each assignment fires at most once.
		closeDelegate = null;
        index = 0;
	}

	public void close()
	{
		UIContainer.getInstance().activePanel(transform.name, false);
	}

	public void confirm()
	{
        
        Config.music = transform.Find("List/Option1/Toggle").GetComponent<UIToggle>().value;
        Config.sound = transform.Find("List/Option2/Toggle").GetComponent<UIToggle>().value;
        Config.saveFile();
        UIContainer.getInstance().activePanel(transform.name, false);

        // Muting follows the saved music flag: music off means mute(true).
        MusicManager.getInstance().mute(!Config.music);
	}
}
