/*
 * Pause menu with six options whose actions are static delegates set by other code. While open it
 * freezes game time. Keyboard or click selection moves option_index, which confirm uses to pick
 * the delegate before closing.
 */
using UnityEngine;

public class PausePanel : PanelBase
{
	public static OnButtonClick option1Button = null;
	public static OnButtonClick option2Button = null;
	public static OnButtonClick option3Button = null;
	public static OnButtonClick option4Button = null;
	public static OnButtonClick option5Button = null;
	public static OnButtonClick option6Button = null;

	public int option_index;
	public static PausePanel instance = null;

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
        if(Game.isQuitKeyUp(false))
        {
            cancel();
        }
		else if(Game.isSelectKeyUp(false))
        {
            confirm();
        }
        else if(Game.isDownArrow())
        {
			// Down wraps 5 to 0 and up wraps 0 to 5, keeping the index within the six options.
			option_index = (option_index + 1) % 6;
            updateOption();
        }
        else if (Game.isUpArrow())
        {
			option_index--;
			if(option_index < 0) {
				option_index = 5;
			}
            updateOption();
        }
	}

	public void updateOption()
	{
        // The child name is one-based and zero-padded, e.g. index 2 finds "Grid/Option03".
        Transform t = transform.Find(string.Format("Grid/Option{0:00}", option_index+1));
        UIToggle toggle = t.GetComponent<UIToggle>();
        toggle.value = true;
	}

	public override void activePanel()
	{
		base.activePanel();

		// Restored to 1 in deactivePanel, so opening and closing must stay paired.
		Time.timeScale = 0f;
        if(HpPanel.instance)
        {
            HpPanel.instance.openConfirmTips();
        }
	}

	public override void deactivePanel()
	{
        base.deactivePanel();

        Time.timeScale = 1f;
        if(HpPanel.instance)
        {
            HpPanel.instance.openPauseTips();
        }
	}

	public void cancel()
	{
		// Cancel always runs the first option's delegate, so option1Button must be assigned before
		// the quit key is pressed.
		option1Button();
		UIContainer.getInstance().activePanel(transform.name, false);
	}

	public void confirm()
	{
		switch(option_index)
		{
		case 0:
			option1Button();
			break;
		case 1:
			option2Button();
			break;
		case 2:
			option3Button();
			break;
		case 3:
			option4Button();
			break;
		case 4:
			option5Button();
			break;
		case 5:
			option6Button();
			break;
		}

		UIContainer.getInstance().activePanel(transform.name, false);
	}
}
