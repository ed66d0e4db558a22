/*
 * Main mode menu with three entries, List/Mode1 to Mode3, whose sprites are adventurous, endless
 * and fight. Activation preloads the effect resource group, resets the mode to 0 and highlights
 * it, or goes straight to finish when Game.pass is set. Update maps left and right to a wrapping
 * select, quit to EnterPanel, select to enter, and shoulder keys to the shop or code panels. enter
 * starts actionEnter, whose animation ends in finish, which sets Game's player type and mode and
 * opens SelectCharacterPanel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Schemas;

public class ModePanel : PanelBase
{
    public static ModePanel instance;
    /// <summary>
    /// 0, 1 or 2; indexes the sprite names in select and the cases in finish.
    /// </summary>
    protected int current_mode;

    // Use this for initialization
    protected bool need_input = true;



    void Start()
    {

    }

    void Awake()
    {
        instance = this;
    }

    public void quit()
    {
        UIContainer.getInstance().activePanel(transform.name, false);
        UIContainer.getInstance().activePanel("EnterPanel", true);
    }

    public void enter()
    {
        SoundManager.getInstance().play(UIContainer.getInstance().gameObject, "ui_confirm");

        StartCoroutine(actionEnter());
    }

    public void enterShop()
    {

        // The delegate reopens this menu; it is stored in ShopPanel.onClose before the shop opens.
        ShopPanel.onClose = delegate(){
            UIContainer.getInstance().activePanel("ModePanel", true);
        };
        UIContainer.getInstance().activePanel("ShopPanel", true);
        UIContainer.getInstance().activePanel(transform.name, false);
    }

    public void enterCode()
    {
        UIContainer.getInstance().activePanel("InputCodePanel", true);
        UIContainer.getInstance().activePanel(transform.name, false);
    }
    void Update()
    {
        // need_input turns false when actionEnter starts, and nothing in this class sets it back,
        // so the menu ignores input for the rest of its life.
        if (!need_input)
        {

            return;
        }

        if (Game.isQuitKeyUp(false))
        {
            quit();
        }
        else if (Game.isSelectKeyUp(false))
        {
            enter();
        }
        if (Game.isLeftArrow())
        {
            // Left wraps: from mode 0 it goes to 2.
            int select = current_mode - 1;
            if (select < 0)
            {
                select = 2;
            }
            this.select(select);
        }
        else if (Game.isRightArrow())
        {
            // Right wraps: from mode 2 it goes to 0.
            int select = current_mode + 1;
            if (select > 2)
            {
                select = 0;
            }
            this.select(select);
        }

        else if (Game.isL1KeyUp() || Game.isL2KeyUp()) {
            this.enterShop();
        }
        else if (Game.isR1KeyUp() || Game.isR2KeyUp()) {
            this.enterCode();
        }
    }
    public override void activePanel()
    {
        base.activePanel();

        ResourceGroup rg = null;
        // Queues every effect filter URL into the "effect" group, skipping the loop when the
        // config or its filter list is null, then loads them all.
        rg = ResourceGroupManager.getInstance().createGroup("effect");


        if (ResourceConfig.effectConfig != null && ResourceConfig.effectConfig.filter != null)
        {
            for (int i = 0; i < ResourceConfig.effectConfig.filter.Length; i++)
            {

                rg.addItem(ResourceConfig.effectConfig.filter[i].url,ResourceConfig.effectConfig.filter[i].url);
            }
        }

        rg.loadAll();

        current_mode = 0;
        Zone.gold = 0;
        // After a pass the menu skips the choice and finishes at once with mode 0, Challege;
        // select(0) below still runs afterwards.
        if (Game.pass)
        {
            finish();
        }

        select(0);
    }

    public override void deactivePanel()
    {
        base.deactivePanel();
    }


    public void select(int sel)
    {
        string[] ss = new string[] { "adventurous","endless", "fight" };
        // The chosen entry gets its _normal sprite; for example sel 1 sets List/Mode2 to
        // endless_normal.
        setSpriteName(transform, "List/Mode" + (sel + 1), ss[sel] + "_normal");

        for (int i = 0; i < transform.Find("List").childCount; i++)
        {
            if (sel == i)
            {
                continue;
            }
            Transform t = transform.Find("List/Mode" + (i + 1));

            // Each other entry gets its _press sprite, loses any running pulse, and is reset to
            // full alpha and 0.9 scale.
            setSpriteName(transform, "List/Mode" + (i + 1), ss[i] + "_press");
            TweenAlpha t_alpha = t.GetComponent<TweenAlpha>();
            if (t_alpha != null)
            {
                t_alpha.enabled = false;
            }
            t.GetComponent<UISprite>().alpha = 1;
            t.localScale = Vector3.one * 0.9f;
        }

        current_mode = sel;
        Transform mod = transform.Find("List/Mode" + (current_mode + 1));
        TweenAlpha alpha = mod.GetComponent<TweenAlpha>();
        if (alpha == null)
        {
            alpha = mod.gameObject.AddComponent<TweenAlpha>();
        }
        // The chosen entry pulses between alpha 0.5 and 1 over 0.8 s at full scale; its tween is
        // added once and reused.
        alpha.from = 0.5f;
        alpha.to = 1;
        alpha.duration = 0.8f;
        alpha.style = UITweener.Style.PingPong;
        alpha.enabled = true;

        mod.localScale = Vector3.one;

        SoundManager.getInstance().play(UIContainer.getInstance().gameObject, "ui_option");

    }

    public IEnumerator actionEnter()
    {


        need_input = false;

        Transform mod = transform.Find("List/Mode" + (current_mode + 1));

        // Every entry, the chosen one too, shrinks to zero and fades out over 0.3 s; this loop
        // also guarantees the TweenScale and TweenAlpha read back below.
        for (int i = 0; i < transform.Find("List").childCount; i++)
        {
            Transform t = transform.Find("List/Mode" + (i + 1));
            TweenScale scale = t.gameObject.GetComponent<TweenScale>();
            if (scale == null)
            {
                scale = t.gameObject.AddComponent<TweenScale>();
            }
            scale.from = t.transform.localScale;
            scale.to = Vector3.zero;
            scale.duration = 0.3f;
            scale.enabled = true;
            TweenAlpha alpha = t.GetComponent<TweenAlpha>();
            if (alpha == null)
            {
                alpha = t.gameObject.AddComponent<TweenAlpha>();
            }
            alpha.from = 1;
            alpha.to = 0;
            alpha.duration = 0.3f;
            alpha.enabled = true;
        }
        yield return new WaitForSeconds(0.5f);



        // After the 0.5 s wait, the chosen entry moves to the centre, grows from its current scale
        // to 1.3 over 0.8 s and fades back in over 0.6 s.
        mod.transform.localPosition = Vector3.zero;
        TweenScale tween_scale = mod.GetComponent<TweenScale>();
        tween_scale.from = mod.localScale;
        tween_scale.to = Vector3.one * 1.3f;
        tween_scale.duration = 0.8f;
        tween_scale.enabled = true;

        tween_scale.ResetToBeginning();
        // finish is set to run when the tween ends and by Invoke after 1.5 seconds; the first
        // closes and destroys this panel, which cancels the other.
        tween_scale.callWhenFinished = "finish";
        tween_scale.eventReceiver = gameObject;

        TweenAlpha tween_alpha = mod.GetComponent<TweenAlpha>();
        tween_alpha.from = 0;
        tween_alpha.to = 1;
        tween_alpha.duration = 0.6f;
        tween_alpha.style = UITweener.Style.Once;
        tween_alpha.ResetToBeginning();
        tween_alpha.enabled = true;

        Invoke("finish", 1.5f);


    }

    public void finish()
    {

        UIContainer.getInstance().activePanel(transform.name, false);
        // Mode 0 is one player Challege, 1 is one player Endless, 2 is versus, which also zeroes
        // both arena win counts.
        switch (current_mode)
        {
            case 0:
                Game.playerType = GamePlayerType.P1;
                Game.gameMode = GameModeType.Challege;
                break;
            case 1:
                Game.playerType = GamePlayerType.P1;
                Game.gameMode = GameModeType.Endless;
                break;
            case 2:
                Game.playerType = GamePlayerType.vs;
                Game.gameMode = GameModeType.Vs;
                Arena.win1p = 0;
                Arena.win2p = 0;
                break;
        }

        // The next stage list opens on its first stage.
        CopyPanel.selected = 0;

        UIContainer.getInstance().activePanel("SelectCharacterPanel", true);
    }
}
