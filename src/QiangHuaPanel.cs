/*
 * Equipment enhancement screen: it shows the static equip's current level and attack bonus next to
 * the next level's, along with the gold cost and success chance. The select key or QiangHuaButton
 * fires qianghua, which spends gold on a random upgrade roll. Each paid attempt refreshes the
 * shop's gold, saves the config and plays a fading tip. At level 10 the next-level widgets are
 * hidden.
 */
using UnityEngine;

public class QiangHuaPanel : PanelBase
{
    /// <summary>
    /// Must be assigned before the panel opens, because updateInfo and qianghua read it without a
    /// null check.
    /// </summary>
    public static Equip equip;
    /// <summary>
    /// Indexed by qianghua - 1, in step with ratios: level 3 costs need_golds[2] = 16 gold and
    /// succeeds with ratios[2] = 0.80, shown as "80%". The nine entries cover levels 1 to 9, and
    /// level 10 is the cap.
    /// </summary>
    public int[] need_golds = { 8, 12, 16, 20, 25, 30, 40, 50, 60 };
    public float[] ratios = { 1.00f, 0.95f, 0.80f, 0.70f, 0.65f, 0.60f, 0.55f, 0.5f, 0.4f };
    /// <summary>
    /// Set in Awake, and used by QiangHuaPanelAction to reach this panel from a button click.
    /// </summary>
    public static QiangHuaPanel instance = null;


    void Start()
    {
    }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (Game.isSelectKeyUp())
        {
            qianghua();
        }
        else if (Game.isBKeyUp())
        {
            UIContainer.getInstance().activePanel(this.transform.name, false, false, true, false, false, false);
        }
    }

    public override void activePanel()
    {
        base.activePanel();
        // Cleared while this panel is open and set back to true in deactivePanel.
        ShopPanel.instance.need_input = false;
        updateInfo();
    }

    public void updateInfo()
    {
        setSpriteName(this.transform, "Info/Icon", string.Format("{0}", equip.id));
        setLabelText(this.transform, "Panel1/Level/Value", equip.qianghua.ToString());
        setLabelText(this.transform, "Panel1/Attribute/Value", "+" + Bag.computeAtkValue(equip.qianghua));

        if (equip.qianghua < 10)
        {
            setLabelText(this.transform, "Panel2/Level/Value", (equip.qianghua + 1).ToString());
            setLabelText(this.transform, "Panel2/Attribute/Value", "+" + Bag.computeAtkValue(equip.qianghua + 1));
            setLabelText(this.transform, "GoldLabel", need_golds[equip.qianghua - 1].ToString());
            setLabelText(this.transform, "Ratio/Value", (ratios[equip.qianghua - 1] * 100) + "%");
        }
        else
        {
            this.transform.Find("Panel2").gameObject.SetActive(false);
            this.transform.Find("QiangHuaButton").gameObject.SetActive(false);
            this.transform.Find("GoldLabel").gameObject.SetActive(false);
            this.transform.Find("Sprite").gameObject.SetActive(false);
            this.transform.Find("Ratio").gameObject.SetActive(false);
        }
        ShopPanel.instance.updateModelValue();
    }

    public override void deactivePanel()
    {
        base.deactivePanel();
        // Uses real time, so the 0.2 s offset ignores Time.timeScale.
        Game.last_key_ticket = Time.realtimeSinceStartup + 0.2f;
        ShopPanel.instance.need_input = true;
    }

    void onTweenFinish()
    {
        this.transform.Find("TipsPanel").gameObject.SetActive(false);
    }

    public void qianghua()
    {
        if (equip.qianghua >= 10)
        {
            return;
        }

        // Gold is spent on every attempt. A failed roll keeps the level, and the gold is not
        // returned.
        if (Bag.gold < need_golds[equip.qianghua - 1])
        {
            setLabelText(this.transform, "TipsPanel/Label", "金币不足，请充值！");
            this.transform.Find("TipsPanel/Label").GetComponent<UILabel>().color = Color.red;
        }
        else
        {
            Bag.gold -= need_golds[equip.qianghua - 1];
            // On floats, Random.Range can return 1.0, so a ratio of 1.00 always succeeds.
            if (Random.Range(0.0f, 1.0f) <= ratios[equip.qianghua - 1])
            {
                setLabelText(this.transform, "TipsPanel/Label", "强化成功！");
                this.transform.Find("TipsPanel/Label").GetComponent<UILabel>().color = Color.green;
                equip.qianghua++;
                updateInfo();
            }
            else
            {
                setLabelText(this.transform, "TipsPanel/Label", "强化失败，请继续努力！");
                this.transform.Find("TipsPanel/Label").GetComponent<UILabel>().color = Color.red;
            }
            ShopPanel.instance.updateGold();
            // Saves only after gold has changed; the not-enough-gold branch skips it.
            Config.saveFile();
        }

        TweenAlpha tween;
        TweenScale tween1;

        // The tip animation replays from its start on every attempt under the cap, including when
        // gold is short.
        tween = this.transform.Find("TipsPanel").GetComponent<TweenAlpha>();
        tween.eventReceiver = this.gameObject;
        // The tween calls onTweenFinish by name when it ends, and that method hides TipsPanel
        // again. Renaming the method stops the tip from hiding.
        tween.callWhenFinished = "onTweenFinish";
        tween.ResetToBeginning();
        tween.enabled = true;

        tween1 = this.transform.Find("TipsPanel").GetComponent<TweenScale>();
        tween1.ResetToBeginning();
        tween1.enabled = true;

        SoundManager.getInstance().play(this.gameObject, "ui_get", false, false, false, 1f, false);
        this.transform.Find("TipsPanel").gameObject.SetActive(true);
    }

}
