/*
 * Drives two-player character selection. init must run first: it creates the per-player indices
 * and key timers, greys every list item, gives both players career 0 and starts a one-second
 * countdown. Update polls both joysticks; each left or right push, limited to once per 0.5 s per
 * player, moves that player's index with wraparound through selectPlayer, which moves the
 * PlayerFlag marker, sets the vocation, updates the title and restarts the coroutine that swaps
 * the 3D preview under Model1 or Model2. Quit returns to EnterPanel; select, or the countdown
 * reaching zero, runs actionEnter, which zooms the previews and loads the scene for the game mode.
 */
using UnityEngine;
using System.Collections;
using Schemas;
using System.Collections.Generic;

public class SelectCharacterPanel2PPanel : MonoBehaviour
{
    /// <summary>
    /// Per-player index into the career config array, 0 for player one and 1 for player two;
    /// created by init, so nothing may read it before init runs.
    /// </summary>
    public int[] sels;

    /// <summary>
    /// Per-player Time.time of the last accepted move, so each player's 0.5 s limit runs on its
    /// own.
    /// </summary>
    protected float[] last_key_ticket;

    /// <summary>
    /// Seconds left before the panel enters by itself; actionCounter lowers it once a second.
    /// </summary>
    public int counter = 15;
    // Use this for initialization
    void Start()
    {



    }

    void OnDestroy()
    {
        // Clears the preview models when the panel is destroyed.
        deinit();
    }

    public void deinit()
    {
        // GameObject.Find returns only active objects, so each holder is cleared only when it
        // exists and is active.
        if (GameObject.Find("Model") != null)
        {
            PanelBase.clearGameObjects(GameObject.Find("Model").transform);
        }
        if (GameObject.Find("Model1") != null)
        {
            PanelBase.clearGameObjects(GameObject.Find("Model1").transform);
        }
        if (GameObject.Find("Model2") != null)
        {
            PanelBase.clearGameObjects(GameObject.Find("Model2").transform);
        }
    }
    private void processJoyStick(int idx)
    {

        // Only exact -1 or 1 counts as a push; partial stick values move nothing.
        float left = Game.getLeftValue(idx);
        float right = Game.getRightValue(idx);

        if (left == -1f)
        {
            // With the last move at 10.0 s, a push at 10.3 s is ignored and one at 10.5 s is
            // accepted.
            if (Time.time - last_key_ticket[idx] >= 0.5f)
            {

                int select = sels[idx] - 1;
                if (select < 0)
                {
                    // Wraps left: with 5 careers, index 0 goes to 4.
                    select = CareerFoundConfigData.getInstance().getCareerConfig().Length - 1;
                }

                selectPlayer(idx, select);
                last_key_ticket[idx] = Time.time;
            }
        }
        else if (right == 1f)
        {
            if (Time.time - last_key_ticket[idx] >= 0.5f)
            {

                int select = sels[idx] + 1;
                // Wraps right: with 5 careers, index 4 gives 5, which exceeds 4, so it goes to 0.
                if (select > CareerFoundConfigData.getInstance().getCareerConfig().Length - 1)
                {
                    select = 0;
                }
                selectPlayer(idx, select);
                last_key_ticket[idx] = Time.time;
            }
        }

        // Quit and select are tested inside processJoyStick, so each frame tests them once for
        // each index; return leaves only the current call.
        if (Game.isQuitKeyUp(false))
        {
            UIContainer.getInstance().activePanel("EnterPanel", true, false, true);
            UIContainer.getInstance().activePanel("SelectCharacterPanel", false, false, true);
            return;
        }
        else if (Game.isSelectKeyUp(false))
        {
            // actionEnter stops the keys and the countdown, so it starts once.
            StartCoroutine(actionEnter());
        }
    }
    // Update is called once per frame
    void Update()
    {
        processJoyStick(0);
        processJoyStick(1);
    }

    private void initItems()
    {
        InitConfigCareer[] configs = CareerFoundConfigData.getInstance().getCareerConfig();

        // Items are named with two digits, so i 3 looks for CharacterListItem03; one item must
        // exist per career config.
        for (int i = 0; i < configs.Length; i++)
        {
            Transform item = transform.Find(string.Format("SelectFrame/Grid/CharacterListItem{0:00}", i));
            item.Find("Lock").gameObject.SetActive(false);
            item.Find("Icon").GetComponent<UISprite>().color = Color.gray;

        }
    }

    IEnumerator actionShowPlayer1()
    {
        int idx = 0;
        // idx is fixed at 0 here, so the holder is always Model1.
        Transform player_list = idx == 0 ? GameObject.Find("Model1").transform : GameObject.Find("Model2").transform;

        Transform old_player = player_list.Find("Player");

        // An existing preview shrinks to zero over 0.5 s and is then cleared; in any case the
        // coroutine waits another 0.5 s before loading.
        if (old_player != null)
        {
            TweenScale scale = old_player.GetComponent<TweenScale>();
            scale.from = Vector3.one;
            scale.to = Vector3.zero;
            scale.duration = 0.5f;
            scale.enabled = true;
            yield return new WaitForSeconds(0.5f);
            PanelBase.clearGameObjects(player_list);
        }
        yield return new WaitForSeconds(0.5f);
        // The career is read after the waits, so it reflects the latest selection.
        int career_id = idx == 0 ? Game.player.getVocation() : Game.player2.getVocation();
        // Loading is asynchronous; the callback may run after a later selection has restarted this
        // coroutine, and then leaves the holder to the newer model.
        ResourceHelper.Instantiate(Game.getPrefabFromCareer(career_id), Game.getPrefabFromCareer(career_id), delegate(string objname, Object res)
        {
            if (career_id != Game.player.getVocation()) return;

            GameObject player = Instantiate(res) as GameObject;
            player.name = "Player";
            player.transform.parent = idx == 0 ? GameObject.Find("Model1").transform : GameObject.Find("Model2").transform;
            // The model starts at zero scale and grows to full over 1 s; after a 1 s delay it
            // spins a full turn every 2 s, looping.
            player.transform.localScale = Vector3.zero;
            player.transform.localPosition = Vector3.zero;
            player.transform.localEulerAngles = Vector3.zero;
            player.transform.Find("body").localEulerAngles = new Vector3(0, 0, 0);
            PreviewPlayerControl preview_cntl = player.AddComponent<PreviewPlayerControl>();
            TweenScale tween_scale = player.AddComponent<TweenScale>();
            tween_scale.from = Vector3.zero;
            tween_scale.to = Vector3.one;
            tween_scale.duration = 1f;
            tween_scale.enabled = true;
            TweenRotation tween_rotation = player.AddComponent<TweenRotation>();
            tween_rotation.delay = 1f;
            tween_rotation.duration = 2f;
            tween_rotation.from = Vector3.zero;
            tween_rotation.to = new Vector3(0, 360, 0);
            tween_rotation.style = UITweener.Style.Loop;
            tween_rotation.enabled = true;

            player.SetActive(true);

            Bag.equipFace(career_id, preview_cntl);

            //特效
            ResourceHelper.Instantiate("effect/chuansongjinru", "effect/chuansongjinru", delegate(string name, Object obj_res)
            {

                // The effect loads separately and is parented to the preview at its origin, so it
                // appears only once both loads finish.
                GameObject effect = Instantiate(obj_res) as GameObject;
                effect.transform.parent = player.transform;
                effect.transform.localScale = Vector3.one;
                effect.transform.localEulerAngles = Vector3.zero;
                effect.transform.localPosition = Vector3.zero;


            });
        });

    }
    /// <summary>
    /// Same as actionShowPlayer1 with idx fixed at 1: it uses Model2 and player2's vocation,
    /// including in the check that drops an outdated load.
    /// </summary>
    IEnumerator actionShowPlayer2()
    {
        int idx = 1;
        Transform player_list = idx == 0 ? GameObject.Find("Model1").transform : GameObject.Find("Model2").transform;

        Transform old_player = player_list.Find("Player");

        if (old_player != null)
        {
            TweenScale scale = old_player.GetComponent<TweenScale>();
            scale.from = Vector3.one;
            scale.to = Vector3.zero;
            scale.duration = 0.5f;
            scale.enabled = true;
            yield return new WaitForSeconds(0.5f);
            PanelBase.clearGameObjects(player_list);
        }

        yield return new WaitForSeconds(0.5f);


        int career_id = idx == 0 ? Game.player.getVocation() : Game.player2.getVocation();
        ResourceHelper.Instantiate(Game.getPrefabFromCareer(career_id), Game.getPrefabFromCareer(career_id), delegate(string objname, Object res)
        {
            if (career_id != Game.player2.getVocation()) return;

            GameObject player = Instantiate(res) as GameObject;
            player.name = "Player";
            player.transform.parent = idx == 0 ? GameObject.Find("Model1").transform : GameObject.Find("Model2").transform;
            player.transform.localScale = Vector3.zero;
            player.transform.localPosition = Vector3.zero;
            player.transform.localEulerAngles = Vector3.zero;
            player.transform.Find("body").localEulerAngles = new Vector3(0, 0, 0);
            PreviewPlayerControl preview_cntl = player.AddComponent<PreviewPlayerControl>();
            TweenScale tween_scale = player.AddComponent<TweenScale>();
            tween_scale.from = Vector3.zero;
            tween_scale.to = Vector3.one;
            tween_scale.duration = 1f;
            tween_scale.enabled = true;
            TweenRotation tween_rotation = player.AddComponent<TweenRotation>();
            tween_rotation.delay = 1f;
            tween_rotation.duration = 2f;
            tween_rotation.from = Vector3.zero;
            tween_rotation.to = new Vector3(0, 360, 0);
            tween_rotation.style = UITweener.Style.Loop;
            tween_rotation.enabled = true;

            player.SetActive(true);

            Bag.equipFace(career_id, preview_cntl);

            //特效
            ResourceHelper.Instantiate("effect/chuansongjinru", "effect/chuansongjinru", delegate(string name, Object obj_res)
            {

                GameObject effect = Instantiate(obj_res) as GameObject;
                effect.transform.parent = player.transform;
                effect.transform.localScale = Vector3.one;
                effect.transform.localEulerAngles = Vector3.zero;
                effect.transform.localPosition = Vector3.zero;


            });
        });
    }

    void selectPlayer(int idx, int sel)
    {
        // Hides this player's flag on the item for the old index; on init's first calls that is
        // item 00.
        Transform old = transform.Find(string.Format("SelectFrame/Grid/CharacterListItem{0:00}", sels[idx]));
        old.Find("PlayerFlag" + (idx + 1)).gameObject.SetActive(false);
        sels[idx] = sel;
        InitConfigCareer[] configs = CareerFoundConfigData.getInstance().getCareerConfig();
        if (idx == 0)
        {
            // Stores the career config id, not the index, as the player's vocation.
            Game.player.setVocation(configs[sel].id);
        }
        else
        {
            Game.player2.setVocation(configs[sel].id);
        }

        Transform item = transform.Find(string.Format("SelectFrame/Grid/CharacterListItem{0:00}", sels[idx]));
        item.Find("PlayerFlag" + (idx + 1)).gameObject.SetActive(true);

        // The title sprite is the career's icon_name plus "_1" or "_2" for the player.
        PanelBase.setSpriteName(transform, "Panel" + (idx + 1) + "/Name/Title", configs[sels[idx]].icon_name + "_" + (idx + 1));

        if (idx == 0)
        {
            // StopCoroutine with a name stops only coroutines started with that name, so both
            // calls use the string form; a quick second move ends the pending show before a new
            // one starts, and the holder is emptied at once.
            StopCoroutine("actionShowPlayer1");
            PanelBase.clearGameObjects(GameObject.Find("Model1").transform);
            StartCoroutine("actionShowPlayer1");
        }
        else
        {
            StopCoroutine("actionShowPlayer2");
            PanelBase.clearGameObjects(GameObject.Find("Model2").transform);
            StartCoroutine("actionShowPlayer2");
        }

    }


    void actionCounter()
    {
        // Counter 15 shows "14" after the first second; "{0:00}" pads single digits, so 9 shows
        // "09".
        counter -= 1;
        PanelBase.setLabelText(transform, "NoLabel", string.Format("{0:00}", counter));
        if (counter <= 0)
        {
            // CancelInvoke without a name stops every Invoke on this component, ending the
            // repeating tick before entering.
            CancelInvoke();
            StartCoroutine(actionEnter());
        }
    }

    IEnumerator actionEnter()
    {
        // Entered once: no more keys, and the countdown stops.
        enabled = false;
        CancelInvoke();
        // Previews are looked up now; a side whose model has not finished loading is null and gets
        // no zoom or effect.
        Transform player = GameObject.Find("Model1").transform.Find("Player");
        Transform player2 = GameObject.Find("Model2").transform.Find("Player");
        if (player != null)
        {
            player.GetComponent<TweenRotation>().enabled = false;
            // Each preview stops spinning, turns to 180 degrees yaw and grows from 1 to 1.6 scale
            // over 1 s.
            player.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            TweenScale tween_scale = player.gameObject.AddComponent<TweenScale>();
            tween_scale.from = Vector3.one;
            tween_scale.to = Vector3.one * 1.6f;
            tween_scale.duration = 1.0f;
            tween_scale.style = UITweener.Style.Once;
            tween_scale.enabled = true;

            //不知道为什么，404的效果没有了，到第二个角色时才出现，所以现在强制让主角模型运动
            PreviewPlayerControl cntl = player.GetComponent<PreviewPlayerControl>();
            cntl.anim.Play("move");

        }
        if (player2 != null)
        {
            player2.GetComponent<TweenRotation>().enabled = false;
            player2.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            TweenScale tween_scale = player2.gameObject.AddComponent<TweenScale>();
            tween_scale.from = Vector3.one;
            tween_scale.to = Vector3.one * 1.6f;
            tween_scale.duration = 1.0f;
            tween_scale.style = UITweener.Style.Once;
            tween_scale.enabled = true;

            //不知道为什么，404的效果没有了，到第二个角色时才出现，所以现在强制让主角模型运动
            PreviewPlayerControl cntl = player2.GetComponent<PreviewPlayerControl>();
            cntl.anim.Play("move");
            
        }


        //特效
        ResourceHelper.Instantiate("effect/chuansongjinru", "effect/chuansongjinru", delegate(string name, Object obj_res)
        {

            GameObject effect;
            // The callback checks the captured player and player2 again, placing one effect copy
            // under each preview found when entering began.
            if (player != null)
            {
                effect = Instantiate(obj_res) as GameObject;
                effect.transform.parent = player.transform;
                effect.transform.localScale = Vector3.one;
                effect.transform.localEulerAngles = Vector3.zero;
                effect.transform.localPosition = Vector3.zero;
            }
            if (player2 != null)
            {
                effect = Instantiate(obj_res) as GameObject;
                effect.transform.parent = player2.transform;
                effect.transform.localScale = Vector3.one;
                effect.transform.localEulerAngles = Vector3.zero;
                effect.transform.localPosition = Vector3.zero;
            }


        });

        // The 1.5 s wait lets the zoom finish before the scene changes.
        yield return new WaitForSeconds(1.5f);


        // The scene follows ModePanel.finish's choice: Endless loads MainScene with EnterEndless,
        // any other non-versus mode such as Challege loads SelectCopyScene without touching
        // LoadingPanel.type, and versus loads ArenaScene with EnterArena.
        if (Game.gameMode == GameModeType.Endless)
        {
            LoadingPanel.type = LoadingEventType.EnterEndless;
            Application.LoadLevel("MainScene");
        }
        else if (Game.playerType != GamePlayerType.vs)
        {
            Application.LoadLevel("SelectCopyScene");
        }
        else
        {
            LoadingPanel.type = LoadingEventType.EnterArena;
            Application.LoadLevel("ArenaScene");
        }

    }
    /// <summary>
    /// Must run before Update polls input: it creates both arrays, greys the items, picks career 0
    /// for each player, which starts both previews, and starts the countdown, whose first tick
    /// comes after 1 s.
    /// </summary>
    public void init()
    {
        sels = new int[2];
        last_key_ticket = new float[2];
        initItems();
        selectPlayer(0, 0);
        selectPlayer(1, 0);
        InvokeRepeating("actionCounter", 1f, 1f);
    }

}
