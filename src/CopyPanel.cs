/*
 * Lets the player pick a stage from scene "1"'s copy group and enter it. Activation clears
 * Zone.gold and runs initPanel, which loads copy_list, hides every grid cell and calls select;
 * select hides the old cell and starts actionSelect, which sweeps the Target marker before showing
 * the new cell and the stage name. Update maps quit, select and left/right input; enter flashes
 * the cell and, 1.5 s later, actionEnter stores the stage in LoadingPanel and loads MainScene.
 */
using UnityEngine;
using System.Collections;
using Schemas;
using System.Collections.Generic;

public class CopyPanel : PanelBase
{


    public Schemas.CopyConfigCopy current_copy;
    public CopyBean[] beans;
    public int count;

    /// <summary>
    /// Index into copy_list; Grid cells are named index plus one, so 2 shows cell "3". Being static
    /// it outlives the panel, and ModePanel.finish resets it to 0.
    /// </summary>
    public static int selected;

    /// <summary>
    /// Time.time of the last accepted step, for the 0.5 s repeat limit.
    /// </summary>
    protected float last_key_ticket;

    public List<CopyConfigCopy> copy_list=new List<CopyConfigCopy>();

	// Use this for initialization
    public static CopyPanel instance = null;
    void Awake()
    {
        // Static handle that CopyPanelAction uses to call enter and quit.
        instance = this;
    }
	// Update is called once per frame
	void Update()
	{
        onUpdate();
        if (Game.isQuitKeyUp(false))
        {
            quit();
        }
        else if (Game.isSelectKeyUp(false))
        {
            enter();
        }

        // A held stick steps once per 0.5 s; an arrow key counts only on the frame it is released.
        if (Input.GetAxis("Axis 1") == -1 || 
            Input.GetAxis("Axis 5") == -1 ||
            Input.GetKeyUp(KeyCode.LeftArrow))
        {
            if (Time.time - last_key_ticket >= 0.5f)
            {

                int prev = selected - 1;
                if (prev >= 0)
                {
                    select(prev);
                }
                last_key_ticket = Time.time;

            }

        }
        else if (Input.GetAxis("Axis 1") == 1 ||
            Input.GetAxis("Axis 5") == 1||
            Input.GetKeyUp(KeyCode.RightArrow))
        {
            if (Time.time - last_key_ticket >= 0.5f)
            {

                int items = copy_list.Count;
                int next = selected + 1;
                // No wraparound: with 4 stages, next 4 fails 4 <= 3, so nothing moves, yet the
                // timer still resets.
                if (next <= items - 1)
                {
                    select(next);
                }

                last_key_ticket = Time.time;

            }

        }

	}


    public void select(int sel)
    {
        Transform grid = transform.Find("Grid");
        int current = selected;
        grid.Find((current+1).ToString()).gameObject.SetActive(false);

        selected = sel;
        StartCoroutine(actionSelect());

    }

    public void close()
    {

        UIContainer.getInstance().activePanel(transform.name, false);
        UIContainer.getInstance().activePanel("ModePanel", true);
    }



    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();

    }

    public override void activePanel()
    {
        base.activePanel();
        Zone.gold = 0;

        initPanel();
    }

    public void SetValue(CopyConfigCopy copyConfig)
    {

        setLabelText("PanelTop/NameLabel/Value",copyConfig.name);
        TweenAlpha alpha= transform.Find("PanelTop/NameLabel").gameObject.AddComponent<TweenAlpha>();
        alpha.from = 0;
        alpha.to = 1;
        alpha.duration=0.5f;
        alpha.ResetToBeginning();
        alpha.enabled = true;
    }

    public override void deactivePanel()
    {
        base.deactivePanel();
    }


    void initPanel()
    {
        Transform grid = transform.Find("Grid");

        SceneConfigScene scene = SceneConfig.findById("1");

        copy_list= CopyConfig.getCopyConfigList(scene.copy_group);

        int current = 0;
        // After a pass, selection moves on to the stage after the last one, selected + 1, when
        // the list has one.
        if (Game.pass && selected + 1 < copy_list.Count)
        {
            current = selected + 1;
        }
        for (int i = 0; i < grid.childCount; i++)
        {
            grid.GetChild(i).gameObject.SetActive(false);
        }
        select(current);
    }

    IEnumerator actionSelect()
    {

        Transform target = transform.Find("Target");
        target.gameObject.SetActive(true);

        // Sweeps Target over cells 1 to 6 except the selected one, 0.2 s per stop; with selected 2
        // it visits 1, 2, 4, 5 and 6, about a second, then rests on cell 3.
        for (int i = 0; i  < 6; i++)
        {
            if (i == selected)
            {
                continue;
            }
            Transform target_grid = transform.Find("Grid/"+(i+1));
            target.transform.position = target_grid.position;
            yield return new WaitForSeconds(0.2f);
        }

        Transform cur_select = transform.Find("Grid/"+(selected+1));
        cur_select.gameObject.SetActive(true);

        target.position = cur_select.position;
        SetValue(copy_list[selected]);
    }


    public void quit()
    {
        Application.LoadLevel("LoginScene");
    }

    public void enter()
    {
        // Entering happens once: keys are no longer read during the flash.
        enabled = false;

        Transform grid = transform.Find("Grid");
        // The cell pulses between alpha 1 and 0.3 every 0.2 s until the scene changes.
        TweenAlpha alpha = grid.Find((selected+1).ToString()).gameObject.AddComponent<TweenAlpha>();
        alpha.from = 1;
        alpha.to = 0.3f;
        alpha.duration = 0.2f;
        alpha.style = UITweener.Style.PingPong;
        alpha.enabled = true;

        Invoke("actionEnter", 1.5f);
    }

    void actionEnter()
    {

        // Passes the stage to the next scene through LoadingPanel's static fields: the tollgate
        // whose id is the chosen copy's id, and its first stage.
        LoadingPanel.tollgate = TollgateConfig.findById(copy_list[selected].id.ToString());
        LoadingPanel.tollgateStage = LoadingPanel.tollgate.stage[0];
        SceneMap map = SceneMapConfig.findById(LoadingPanel.tollgateStage.id.ToString());
        Game.initPlayer();
        Game.initPlayer2();
        LoadingPanel.lastType = LoadingPanel.type;
        LoadingPanel.type = LoadingEventType.EnterCopy;
        Application.LoadLevel("MainScene");
    }
}
