/*
 * Quantity picker: the arrow keys step a static count shown in the Input field, select runs
 * confirm and B runs cancel. Both close the panel first and then call their static delegate if one
 * is set. Callers set the delegates before opening and read count inside the confirm delegate.
 */
using UnityEngine;

public class ShopBuyCountPanel : PanelBase
{
    public static int count = 1;

    public static OnButtonClick delegateConfirmButtonClick;
    public static OnButtonClick delegateCancelButtonClick;

    public static ShopBuyCountPanel instance;

    void Start()
    {
    }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // Wraps at the ends: up from 100 gives 101, which becomes 1; down from 1 gives 0, which
        // becomes 99.
        if (Game.isUpArrow())
        {
            count++;
            if (count > 100)
            {
                count = 1;
            }
            this.transform.Find("Input").GetComponent<UIInput>().value = count.ToString();
        }
        else if (Game.isDownArrow())
        {
            count--;
            if (count <= 0)
            {
                count = 99;
            }
            this.transform.Find("Input").GetComponent<UIInput>().value = count.ToString();
        }
        else if (Game.isSelectKeyUp())
        {
            confirm();
        }
        else if (Game.isBKeyUp())
        {
            cancel();
        }
    }

    public override void activePanel()
    {
        base.activePanel();
        isModel = true;
        isPersisten = false;
    }

    public override void deactivePanel()
    {
        base.deactivePanel();
    }

    public void confirm()
    {
        // The count is read back from the input before closing, so the confirm delegate sees the
        // typed value; an empty or non-numeric field keeps the last count.
        int typed;
        if (int.TryParse(this.transform.Find("Input").GetComponent<UIInput>().value, out typed)) count = typed;
        UIContainer.getInstance().activePanel(this.transform.name, false, false, true, false, false, false);
        if (delegateConfirmButtonClick != null)
        {
            delegateConfirmButtonClick();
        }
    }

    public void cancel()
    {
        UIContainer.getInstance().activePanel(this.transform.name, false, false, true, false, false, false);
        if (delegateCancelButtonClick != null)
        {
            delegateCancelButtonClick();
        }
    }

    /// <summary>
    /// Clears both delegates so that a later open does not run an earlier caller's handlers.
    /// </summary>
    public static void reset()
    {
        count = 1;
        delegateCancelButtonClick = null;
        delegateConfirmButtonClick = null;
    }

}
