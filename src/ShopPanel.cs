/*
 * Runs a shop screen with three tabs chosen by `type`: consumable items bought with gold,
 * per-career equipment that is bought and then worn on a 3D preview model, and gold recharge paid
 * through the SDK. Update polls controller keys each frame and moves `index` through a
 * three-column grid. updateShopItemSelected turns `index` and `page` into list scrolling and
 * preview effects. enter sends the confirm key to buy, buyEquip or buyGold by tab, and each gold
 * change updates the gold label and calls Config.saveFile. `need_input` is cleared while a child
 * dialog owns the keys, and that dialog's callbacks set it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//点击购买后，要立即保存文件
public class ShopPanel : PanelBase
{
    /// <summary>
    /// Also indexes the prefab table in updateShopList and picks the tab toggle named Flag{type+1},
    /// so it must stay within 0..2.
    /// </summary>
    public int type; // 0商店 1装备 2补充
    /// <summary>
    /// Zero-based position in ShopList, whose rows are named Item{index+1:00}; index 4 is "Item05".
    /// It also indexes ItemConfig.getAll on tab 0, the current career's equipment list on tab 1 and
    /// the gold tier on tab 2.
    /// </summary>
    public int index;
    /// <summary>
    /// Number of three-item rows scrolled past. The visible window is index page*3 through
    /// page*3+5, and the list is moved by grid.cellHeight*page.
    /// </summary>
    public int page;

    /// <summary>
    /// Time.time of the last L1 or R1 press. Only L1 tab switching is checked against it, which
    /// limits it to one switch per 0.2 s.
    /// </summary>
    protected float last_pay_ticket;

    /// <summary>
    /// When false, Update still runs ResourceLoader but ignores every key.
    /// </summary>
    public bool need_input = true;

    //装备相关
    protected Transform model;
    /// <summary>
    /// Index into the career config list for the preview model. Comparisons with
    /// Equip.equip_vocation use model_idx+1, so 0 in equip_vocation means nobody wears the item.
    /// </summary>
    protected int model_idx;


    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened panel; ShopPanelAction forwards
    /// clicks through it.
    /// </summary>
    public static ShopPanel instance;
    /// <summary>
    /// Invoked once in deactivePanel and then cleared, so a caller must set it again before each
    /// opening.
    /// </summary>
    public static OnButtonClick onClose = null;
    /// <summary>
    /// If set before activation, initPanel opens straight on the recharge tab; deactivePanel clears
    /// it.
    /// </summary>
    public static bool directRecharge = false;
    /// <summary>
    /// If set before activation, initPanel picks the preview career from the player's vocation;
    /// deactivePanel clears it.
    /// </summary>
    public static bool directModel = false;

    void Start()
    {
        // Releases assets that are no longer referenced and forces a garbage collection each time
        // the panel starts.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        SDK sdk = SDK.create();
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {

    }

    void Update()
    {
        // Called before the need_input check, so it happens every frame whether or not input is
        // blocked.
        ResourceLoader.getInstance().loadAll();

        if (!need_input)
        {
            return;
        }

        // Tab, model, quit and confirm keys act only while no MessagePanel exists; the arrow and
        // L2/R2 handling below runs either way.
        if (MessagePanel.instance == null)
        {
            bool anyl1 = Game.isAnyL1KeyDown();
            bool anyr1 = Game.isAnyR1KeyDown();

            if (anyl1)
            {
                if (Time.time - last_pay_ticket > 0.2f)
                {
                    // Cycles the tabs 0 -> 1 -> 2 -> 0.
                    selectPage((type + 1) % 3);
                    last_pay_ticket = Time.time;
                }
            }
            else if (anyr1)
            {
                // changeModel does nothing outside the equipment tab, but the timestamp is still
                // updated.
                changeModel();
                last_pay_ticket = Time.time;
            }
            else if (Game.isQuitKeyUp(false))
            {
                quit();
            }
            else if (Game.isSelectKeyUp(false))
            {
                enter();
            }
        }

        if (Game.isLeftArrow())
        {
            index--;
            // Left past the first row wraps to the last item. With 8 items, index becomes 7 and
            // page becomes max(0, 7/3-1) = 1.
            if (index < 0)
            {
                index = transform.Find("ShopPanel/Panel/ShopList").childCount - 1;
                // The page is the one that shows the last row at its bottom.
                page = Mathf.Max(0, index / 3 - 1);
            }
            updateShopItemSelected();
        }
        else if (Game.isRightArrow())
        {
            index++;
            // Right past the last item wraps to the first and scrolls back to the top.
            if (index > transform.Find("ShopPanel/Panel/ShopList").childCount - 1)
            {
                index = 0;
                page = 0;
            }
            updateShopItemSelected();
        }
        else if (Game.isUpArrow())
        {
            // Up moves one row only when not already on the top row (index 0..2); otherwise index
            // stays put.
            if (index > 2)
            {
                index -= 3;
            }
            // Called even when index did not change, which re-applies the toggle and preview.
            updateShopItemSelected();
        }
        else if (Game.isDownArrow())
        {
            int tempIndex = index + 3;
            // Down moves only if the target exists. With 8 items, index 5 would become 8, which is
            // past the last index 7, so it stays at 5.
            if (tempIndex <= transform.Find("ShopPanel/Panel/ShopList").childCount - 1)
            {
                index = tempIndex;
            }
            updateShopItemSelected();
        }
        else if (Game.isAnyL2KeyDown())
        {
            // L2 and R2 spin the preview player around Y at 50 degrees per second while held; R2
            // turns the other way.
            if (GameObject.Find("Model3/Player") != null)
            {
                Transform t = GameObject.Find("Model3/Player").transform;
                t.localEulerAngles += new Vector3(0, 50 * Time.deltaTime, 0);
            }
        }
        else if (Game.isAnyR2KeyDown())
        {
            if (GameObject.Find("Model3/Player") != null)
            {
                Transform t = GameObject.Find("Model3/Player").transform;
                t.localEulerAngles += new Vector3(0, -50 * Time.deltaTime, 0);
            }
        }

    }

    public void updateGold()
    {
        setLabelText("GoldLabel/Value", Bag.gold.ToString());
    }

    public void showModel()
    {
        // DestroyImmediate removes the old preview at once, so the new object can take the name
        // "Player" and later Find calls return only it.
        if (GameObject.Find("Model3") != null)
            GameObject.DestroyImmediate(GameObject.Find("Model3/Player"));
        // Loads the current career's prefab asynchronously; the callback builds and parents the
        // preview under Model3, so Model3 must exist when it runs.
        ResourceHelper.Instantiate(Game.getPrefabFromCareer(CareerFoundConfigData.getInstance().getCareerConfig()[model_idx].id), Game.getPrefabFromCareer(CareerFoundConfigData.getInstance().getCareerConfig()[model_idx].id), delegate(string objname, UnityEngine.Object res)
        {
            UnityEngine.GameObject player = UnityEngine.GameObject.Instantiate(res) as UnityEngine.GameObject;
            player.name = "Player";
            player.transform.parent = UnityEngine.GameObject.Find("Model3").transform;
            // Starts at zero scale, and the TweenScale added below grows it to full size over one
            // second.
            player.transform.localScale = UnityEngine.Vector3.zero;
            player.transform.localPosition = UnityEngine.Vector3.zero;
            player.transform.localEulerAngles = UnityEngine.Vector3.zero;
            player.transform.Find("body").localEulerAngles = new Vector3(0, 0, 0);

            PreviewPlayerControl pcntl = player.AddComponent<PreviewPlayerControl>();
            TweenScale ts = player.AddComponent<TweenScale>();
            ts.from = Vector3.zero;
            ts.to = Vector3.one;
            ts.duration = 1;
            ts.enabled = true;

            player.SetActive(true);

            ResourceHelper.Instantiate("effect/chuansongjinru", "effect/chuansongjinru", delegate(string name, UnityEngine.Object obj_res)
            {
                // Unity's overloaded == is true for a destroyed object, so the effect is dropped
                // if the preview was removed, for example by a tab switch, before the effect
                // finished loading.
                if (player == null)
                {
                    return;
                }
                UnityEngine.GameObject btObject = UnityEngine.GameObject.Instantiate(obj_res) as UnityEngine.GameObject;
                btObject.transform.parent = player.transform;
                btObject.transform.localScale = Vector3.one;
                btObject.transform.localEulerAngles = Vector3.zero;
                btObject.transform.localPosition = Vector3.zero;
            }, true, false);

            // Runs only after the model exists, so the attack label matches the newly shown
            // career.
            updateModelValue();
        }, true, false);
    }

    /// <summary>
    /// Attack shown = the career's base atk plus Bag.getValue of each equipped item of that career
    /// whose config type is 3. For example, base 50 with two such items worth 10 and 15 shows 75;
    /// items of other types add nothing.
    /// </summary>
    public void updateModelValue()
    {
        Schemas.InitConfigCareer career_config = CareerFoundConfigData.getInstance().getCareerConfig()[model_idx];
        int atk = career_config.atk;
        Equip[] eqips = Bag.findEquipEquipedByCareer(career_config.id);
        for (int i = 0; i < eqips.Length; i++)
        {
            Schemas.EquipConfigEquip cfg = EquipConfig.getInstance().findById(int.Parse(eqips[i].id));
            if (cfg.type == 3)
            {
                atk += Bag.getValue(eqips[i]);
            }
        }

        PanelBase.setLabelText(transform, "CharacterPanel/AttackValue", atk.ToString());
    }

    public override void activePanel()
    {
        // Reopening always starts on tab 0 at index 0; initPanel may then switch to recharge, and
        // it rebuilds the list.
        base.activePanel();
        isPersisten = true;
        Game.last_key_ticket = 0;
        need_input = true;
        type = 0;
        index = 0;
        initPanel();
    }


    public override void deactivePanel()
    {
        base.deactivePanel();
        // Removes the preview with a deferred Destroy, unlike the immediate destroys used while
        // the panel is open.
        if (GameObject.Find("Model3") != null)
        {
            UnityEngine.GameObject.Destroy(GameObject.Find("Model3/Player"));
        }

        if (onClose != null)
        {
            onClose();
        }

        // Static flags are cleared after onClose runs, so they apply to one opening only.
        directRecharge = false;
        directModel = false;

        onClose = null;
    }


    /// <summary>
    /// With need_confirm, opens ShopBuyCountPanel, whose confirm calls back into buy with the
    /// chosen count and no confirmation. Without it, charges item.gold*count; a 30-gold item bought
    /// 3 times needs 90 gold. The item is ItemConfig.getAll()[index], the same order addShopItem
    /// used to build the rows.
    /// </summary>
    private void buy(int count = 1, bool need_confirm = false)
    {
        Schemas.ItemConfigItem item = ItemConfig.getInstance().getAll()[index];
        if (!need_confirm)
        {
            if (Bag.gold >= item.gold * count)
            {
                activeBuyEffect();
                SoundManager.getInstance().play(gameObject, "ui_get", false, false, false, 1, false);
                Bag.gold -= item.gold * count;
                setLabelText("GoldLabel/Value", Bag.gold.ToString());
                // Adds count units of the item's type to the bag before the bag rows are rebuilt.
                Bag.updateCount((ItemType)item.type, count);
                updateBagItem();
                Config.saveFile();
            }
            else
            {
                MessagePanel.title = "金币不足，请充值";
                MessagePanel.reset();
                // If the player accepts the shortage message, the panel switches to the recharge
                // tab at its first tier.
                MessagePanel.delegateConfirmButtonClick = () =>
                {
                    type = 2;
                    page = 0;
                    index = 0;
                    updateShopList();
                };
                UIContainer.getInstance().activePanel("MessagePanel", true, true, true, false, false, false);
            }
        }
        else
        {
            ShopBuyCountPanel.reset();
            // Both callbacks restore input; the cancel path also reactivates this panel's
            // GameObject.
            ShopBuyCountPanel.delegateConfirmButtonClick = delegate() { buy(ShopBuyCountPanel.count); need_input = true; Game.last_key_ticket = 0; };
            ShopBuyCountPanel.delegateCancelButtonClick = delegate() { gameObject.SetActive(true); need_input = true; Game.last_key_ticket = 0; };
            UIContainer.getInstance().activePanel("ShopBuyCountPanel", true, true, true, false, false, false);
            // Keys are blocked while the count dialog is open.
            need_input = false;
        }
    }

    private void activeBuyEffect()
    {
        // The row is looked up now, so the effect lands on the row that was selected at purchase
        // time even if the selection changes before the effect loads.
        Transform trans = transform.Find("ShopPanel/Panel/ShopList/" + string.Format("Item{0:00}", index + 1));
        ResourceHelper.Instantiate("effect/buy", "effect/buy", delegate(string name, UnityEngine.Object res)
        {
            GameObject obj = GameObject.Instantiate(res) as UnityEngine.GameObject;
            obj.transform.parent = trans.Find("Background");
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.transform.localEulerAngles = Vector3.zero;
            // The effect removes itself after 2 seconds.
            DelayDestroyObjectAction destroy_action = obj.AddComponent<DelayDestroyObjectAction>();
            destroy_action.duration = 2;
            destroy_action.enable();
        }, true, false);
    }

    public void buyEquip(bool need_confirm = false)
    {
        // The item comes from the equipment list of the previewed career's id, indexed by the
        // current row.
        Schemas.EquipConfigEquip item = EquipConfig.getInstance().findByCareer(CareerFoundConfigData.getInstance().getCareerConfig()[model_idx].id)[index];
        Equip bag_item = Bag.findEquipById(item.id);

        // The confirm path either asks to buy an unbought item, and re-enters without confirmation
        // on accept, or opens EquipMenuPanel for an owned one. The direct path buys, unequips or
        // equips.
        if (need_confirm)
        {
            if (bag_item == null || !bag_item.buyed)
            {
                MessagePanel.title = "购买【" + item.name + "】，需要花费 " + item.gold + "金币。";
                MessagePanel.reset();
                MessagePanel.delegateConfirmButtonClick = () =>
                {
                    buyEquip();
                };
                UIContainer.getInstance().activePanel("MessagePanel", true, true, true, false, false, false);
            }
            else
            {
                EquipMenuPanel.equip = bag_item;
                UIContainer.getInstance().activePanel("EquipMenuPanel", true, true, true, false, false, false);
                // Keys stay blocked until EquipMenuPanel hands control back.
                need_input = false;
            }
        }
        else
        {
            if (bag_item == null || !bag_item.buyed)
            {
                if (Bag.gold >= item.gold)
                {
                    activeBuyEffect();
                    //购买成功，金币扣除
                    SoundManager.getInstance().play(gameObject, "ui_get", false, false, false, 1, false);
                    Bag.gold -= item.gold;
                    setLabelText("GoldLabel/Value", Bag.gold.ToString());
                    Bag.setEquipBuyed(item.id);
                    updateEquipItem(index, item);
                    Config.saveFile();
                }
                else
                {
                    MessagePanel.title = "金币不足，请充值";
                    MessagePanel.reset();
                    MessagePanel.delegateConfirmButtonClick = () =>
                    {
                        type = 2;
                        page = 0;
                        index = 0;
                        updateShopList();
                    };
                    UIContainer.getInstance().activePanel("MessagePanel", true, true, true, false, false, false);
                }
            }
            else
            {
                //已经购买的话，就切换该装备
                if (bag_item.equip)
                {
                    // equip_vocation holds the wearer's model_idx+1; a different value means
                    // another career wears it, so it is refused.
                    if (bag_item.equip_vocation != model_idx + 1)
                    {
                        MessagePanel.title = "【" + item.name + "】已被占用，请先卸下！";
                        MessagePanel.reset();
                        MessagePanel.delegateConfirmButtonClick = delegate() { };
                        UIContainer.getInstance().activePanel("MessagePanel", true, true, true, false, false, false);
                    }
                    else
                    {
                        bag_item.equip = false;
                        bag_item.equip_vocation = 0;
                        updateEquipItem(index, item);
                        PreviewPlayerControl pcntl = GameObject.Find("Model3/Player").GetComponent<PreviewPlayerControl>();
                        // After the worn set changes, Bag.equipFace receives the career number and
                        // the preview's control.
                        Bag.equipFace(model_idx + 1, pcntl);
                        Config.saveFile();
                    }

                }
                else
                {
                    // Before equipping, every other item in this list worn by this career that has
                    // the same career field as the chosen one is unequipped and its row refreshed.
                    // This keeps one such item worn per career value.
                    Schemas.EquipConfigEquip[] items = EquipConfig.getInstance().findByCareer(CareerFoundConfigData.getInstance().getCareerConfig()[model_idx].id);
                    for (int i = 0; i < items.Length; i++)
                    {
                        Equip tempequip = Bag.findEquipById(items[i].id);
                        if (tempequip != null && tempequip.equip && tempequip.equip_vocation == model_idx + 1 && items[i].career == item.career)//都在职业还有都是武器
                        {
                            tempequip.equip = false;
                            updateEquipItem(i, items[i]);
                        }
                    }
                    bag_item.equip = true;
                    bag_item.equip_vocation = model_idx + 1;
                    updateEquipItem(index, item);
                    PreviewPlayerControl pcntl = GameObject.Find("Model3/Player").GetComponent<PreviewPlayerControl>();
                    Bag.equipFace(model_idx + 1, pcntl);
                    Config.saveFile();
                }

            }
        }
    }

    /// <summary>
    /// Started by name in buyGold, and stopped by name when payApply's callback arrives. It polls
    /// every 0.1 s until hasApplyOk is set, waits one more second, and then reports failure unless
    /// a MessagePanel is already showing.
    /// </summary>
    IEnumerator actionCheckPayResponse()
    {
        while (!SDK.instance.hasApplyOk)
        {
            yield return new WaitForSeconds(0.1f);
        }
        if (SDK.instance.hasApplyOk)
        {
            yield return new WaitForSeconds(1);
            if (!UIContainer.getInstance().isPanelActive("MessagePanel"))
            {

                MessagePanel.title = "支付没有成功，请联系客服！";

                MessagePanel.reset();
                // Both buttons restore input, since buyGold blocked it when the payment started.
                MessagePanel.delegateConfirmButtonClick = delegate()
                {
                    need_input = true;
                    Game.last_key_ticket = 0;
                };
                MessagePanel.delegateCancelButtonClick = delegate()
                {
                    need_input = true;
                    Game.last_key_ticket = 0;
                };
                UIContainer.getInstance().activePanel("MessagePanel", true, true, true, false, false, false);
            }
        }

    }

    private void buyGold()
    {
        // The watchdog starts before payApply so that a fast callback can still stop it.
        StartCoroutine("actionCheckPayResponse");

        need_input = false;
        float price = 0;
        int add_gold = 0;
        // Price and gold per tier must match the rows built by addGoldItem; index 3 charges 10 and
        // adds 1300 gold. An index outside 0..5 leaves both at 0.
        switch (index)
        {
            case 0:
                price = 1;
                add_gold = 100;
                break;
            case 1:
                price = 2;
                add_gold = 200;
                break;
            case 2:
                price = 5;
                add_gold = 600;
                break;
            case 3:
                price = 10;
                add_gold = 1300;
                break;
            case 4:
                price = 20;
                add_gold = 2800;
                break;
            case 5:
                price = 30;
                add_gold = 4500;
                break;
        }
        // The first argument is the price as text; price 10 becomes "10".
        SDK.instance.payApply(price.ToString(), add_gold + "金币", price, delegate(bool isOk, string billno, string payment, string error_msg)
        {
            // The callback replaces the watchdog's failure message with its own result dialog.
            StopCoroutine("actionCheckPayResponse");
            if (isOk)
            {
                // Gold is saved before the dialog is shown, so the credit is stored even if the
                // panel closes.
                Bag.gold += add_gold;
                Config.saveFile();
                setLabelText("GoldLabel/Value", Bag.gold.ToString());
                MessagePanel.title = "支付(" + payment + "元)成功,现有金币:" + Bag.gold;
                SoundManager.getInstance().play(gameObject, "ui_get", false, false, false, 1, false);
            }
            else
            {
                MessagePanel.title = "支付失败，请联系客服！";
            }

            MessagePanel.reset();
            MessagePanel.confirmButtonTitle = "关闭";
            MessagePanel.delegateConfirmButtonClick = delegate()
            {
                need_input = true;
                Game.last_key_ticket = 0;
            };
            MessagePanel.delegateCancelButtonClick = delegate()
            {
                need_input = true;
                Game.last_key_ticket = 0;
            };
            // The result dialog offers only the close button; either callback gives input back.
            MessagePanel.hideCancelButton = true;
            UIContainer.getInstance().activePanel("MessagePanel", true, true, true, false, false, false);
        });
    }

    /// <summary>
    /// Keeps the selected index inside a two-row window of six cells by moving page one row per
    /// call. With page 0 the window is 0..5, and index 6 raises page to 1 and shifts the list by
    /// one cellHeight.
    /// </summary>
    public void updateShopItemSelected()
    {
        Transform show_items = transform.Find("ShopPanel/Panel/ShopList");
        int old_page = page * 3;
        int view_range_page = old_page + 6;
        if (index < old_page)//当前的下标比单页的小
        {
            page--;
            if (type == 1)
            {
                // On the equipment tab, scrolling up shows only the next-page arrow and scrolling
                // down shows only the last-page arrow.
                transform.Find("LastPageSprite").gameObject.SetActive(false);
                transform.Find("NextPageSprite").gameObject.SetActive(true);
            }
        }
        else if (index >= view_range_page)//同理
        {
            page++;
            if (type == 1)
            {
                transform.Find("LastPageSprite").gameObject.SetActive(true);
                transform.Find("NextPageSprite").gameObject.SetActive(false);
            }
        }

        UIGrid grid = show_items.GetComponent<UIGrid>();
        show_items.transform.localPosition = new Vector3(0, grid.cellHeight * page, 0);
        // Turns on the toggle of the selected row so NGUI highlights it.
        show_items.transform.Find(string.Format("Item{0:00}", (index + 1))).GetComponent<UIToggle>().value = true;

        // On the equipment tab, the preview shows the selected item. Career-0 items get
        // effect/buff_{id-10}, so id "12" loads effect/buff_2, except id "14", which gets none;
        // other items call activeWeapon with their id.
        if (type == 1)
        {
            Schemas.EquipConfigEquip item = EquipConfig.getInstance().findByCareer(CareerFoundConfigData.getInstance().getCareerConfig()[model_idx].id)[index];
            if (GameObject.Find("Model3/Player") != null)
            {
                PreviewPlayerControl cntl = GameObject.Find("Model3/Player").GetComponent<PreviewPlayerControl>();
                if (cntl.transform.Find("body_buff") != null)
                {
                    // The old buff is destroyed immediately, so Find will not see it once the new
                    // one is named body_buff.
                    GameObject.DestroyImmediate(cntl.transform.Find("body_buff").gameObject);
                }
                if (item.career == 0)
                {
                    if (item.id != "14")
                    {
                        string res = "effect/buff_" + (int.Parse(item.id) - 10);
                        ResourceHelper.Instantiate(res, res, delegate(string name, UnityEngine.Object res_obj)
                        {
                            GameObject obj = GameObject.Instantiate(res_obj) as GameObject;
                            obj.transform.parent = cntl.transform;
                            obj.transform.name = "body_buff";
                            obj.transform.localPosition = Vector3.zero;
                            obj.transform.localEulerAngles = Vector3.zero;
                            obj.transform.localScale = Vector3.one;

                        }, true, false);
                    }
                }
                else
                {
                    cntl.activeWeapon(int.Parse(item.id));
                }
            }
        }
    }

    /// <summary>
    /// Clears the bag rows, then after the BagItem prefab loads, adds one row per Bag.getAll entry
    /// and asks the grid to lay them out again.
    /// </summary>
    private void updateBagItem()
    {
        Transform parent = transform.Find("Bag/BagList");
        PanelBase.clearGameObjects(parent);
        ResourceHelper.Instantiate("prefab/ui/BagItem", "prefab/ui/BagItem", delegate(string name, UnityEngine.Object res)
        {
            Item[] items = Bag.getAll();

            for (int i = 0; i < items.Length; i++)
            {
                addBagItem(i, items[i]);
            }
            parent.GetComponent<UIGrid>().repositionNow = true;
        }, false, true);
    }

    private void addShopItem(int index, Schemas.ItemConfigItem item)
    {
        // Row names start at Item01, which is what updateShopItemSelected and ShopPanelAction
        // parse.
        GameObject btObject = PanelBase.addGameObjectToParent(transform.Find("ShopPanel/Panel/ShopList"), "prefab/ui/ShopItem", string.Format("Item{0:00}", index + 1));
        // The first row starts toggled on, matching index 0 after a rebuild.
        if (index == 0)
        {
            btObject.GetComponent<UIToggle>().value = true;
        }
        btObject.AddComponent<ShopPanelAction>();
        PanelBase.setLabelText(btObject.transform, "Label", item.name);
        PanelBase.setLabelText(btObject.transform, "Price/Label", item.gold.ToString());
        // The icon sprite is the item type as two digits; type 3 uses "03".
        PanelBase.setSpriteName(btObject.transform, "Panel/Icon", string.Format("{0:00}", item.type));
        PanelBase.setLabelText(btObject.transform, "Remark", item.remark);
    }

    private void addEquipItem(int index, Schemas.EquipConfigEquip item)
    {
        GameObject btObject = PanelBase.addGameObjectToParent(transform.Find("ShopPanel/Panel/ShopList"), "prefab/ui/ShopItem", string.Format("Item{0:00}", index + 1));
        btObject.AddComponent<ShopPanelAction>();
        if (index == 0)
        {
            btObject.GetComponent<UIToggle>().value = true;
        }
        // The row's labels and status are filled by updateEquipItem, which also refreshes the
        // attack label.
        updateEquipItem(index, item);
    }

    private void addGoldItem(int index)
    {
        int img_index = 0;
        string title = string.Empty;
        string remark = string.Empty;
        // Titles and remarks per tier mirror the price table in buyGold.
        switch (index)
        {
            case 0:
                img_index = 1;
                title = "100金币";
                remark = "1元兑换100金币";
                break;

            case 1:
                img_index = 2;
                title = "200金币";
                remark = "2元兑换200金币";
                break;

            case 2:
                img_index = 5;
                title = "600金币";
                remark = "5元兑换600金币";
                break;

            case 3:
                img_index = 10;
                title = "1300金币";
                remark = "10元兑换1300金币";
                break;

            case 4:
                img_index = 20;
                title = "2800金币";
                remark = "20元兑换2800金币";
                break;
            case 5:
                img_index = 30;
                title = "4500金币";
                remark = "30元兑换4500金币";
                break;
        }
        GameObject btObject = PanelBase.addGameObjectToParent(transform.Find("ShopPanel/Panel/ShopList"), "prefab/ui/ShopGoldItem", string.Format("Item{0:00}", index + 1));

        if (index == 0)
        {
            btObject.GetComponent<UIToggle>().value = true;
        }
        PanelBase.setLabelText(btObject.transform, "Label", title);
        // The icon is gold_{index+1}, so tier 0 uses gold_1.
        PanelBase.setSpriteName(btObject.transform, "Panel/Icon", string.Format("gold_{0}", index + 1));
        PanelBase.setLabelText(btObject.transform, "Remark", remark);
    }

    private void addBagItem(int index, Item item)
    {
        // Bag rows are named from Item00, unlike shop rows, which start at Item01.
        GameObject btObject = PanelBase.addGameObjectToParent(transform.Find("Bag/BagList"), "prefab/ui/BagItem", string.Format("Item{0:00}", index));
        btObject.AddComponent<ShopPanelAction>();
        Schemas.ItemConfigItem config = ItemConfig.getInstance().findByType((int)item.type);
        PanelBase.setLabelText(btObject.transform, "Label", "x" + item.count);
        // The icon uses the same two-digit type naming as the shop rows.
        PanelBase.setSpriteName(btObject.transform, "Panel/Icon", string.Format("{0:00}", (int)item.type));
    }

    /// <summary>
    /// Refreshes one equipment row, looked up by its Item{index+1:00} name, from the config item
    /// and the bag state.
    /// </summary>
    private void updateEquipItem(int index, Schemas.EquipConfigEquip item)
    {
        Transform trans = transform.Find("ShopPanel/Panel/ShopList").Find(string.Format("Item{0:00}", index + 1));
        PanelBase.setLabelText(trans, "Label", item.name);
        PanelBase.setLabelText(trans, "Price/Label", item.gold.ToString());
        PanelBase.setSpriteName(trans, "Panel/Icon", string.Format("{0}", item.id));
        string remark = string.Empty;
        Equip bag_item = Bag.findEquipById(item.id);

        // Status is checked in order: not bought, bought but not worn, worn by another career,
        // worn by the shown career. The [rrggbb]...[-] markup colours the text in NGUI.
        if (bag_item == null || !bag_item.buyed)
        {
            remark = "[ee4444]未购买[-]";
        }
        else if (!bag_item.equip)
        {
            remark = "[5555ee]未装备[-]";
        }
        else if (bag_item.equip_vocation != model_idx + 1)
        {
            remark = "[222222]已占用[-]";
        }
        else
        {
            remark = "[44ee44]已装备[-]";
        }

        PanelBase.setLabelText(trans, "Remark", item.remark);

        PanelBase.setLabelText(trans, "Status", remark);

        // The "+n" label is shown only when qianghua exceeds 1.
        if (bag_item != null && bag_item.qianghua > 1)
        {
            PanelBase.setLabelText(trans, "QiangHua", "+" + bag_item.qianghua);
            trans.Find("QiangHua").gameObject.SetActive(true);
        }

        // Recomputes attack for the shown career, since equipping may have changed it.
        updateModelValue();
    }

    /// <summary>
    /// Loads the current tab's row prefab asynchronously, and in the callback rebuilds the whole
    /// list, so index and page should already be set. need_scale false skips the zoom-in tween;
    /// changeModel uses that.
    /// </summary>
    public void updateShopList(bool need_scale = true)
    {
        string[] prefabs = new string[]{
            "prefab/ui/ShopItem",
            "prefab/ui/ShopItem",
            "prefab/ui/ShopGoldItem",
        };
        ResourceHelper.Instantiate(prefabs[type], prefabs[type], delegate(string name, UnityEngine.Object res)
        {
            Transform parnet = transform.Find("ShopPanel/Panel/ShopList");

            PanelBase.clearGameObjects(parnet);
            parnet.transform.localPosition = Vector3.zero;
            // Flag toggles are named Flag1..Flag3, so the tab number is shifted by one.
            transform.Find("TitleLabel/Grid/Flag" + (type + 1)).GetComponent<UIToggle>().value = true;
            if (type == 0)
            {
                transform.Find("Bag").gameObject.SetActive(true);
                Schemas.ItemConfigItem[] items = ItemConfig.getInstance().getAll();
                for (int i = 0; i < items.Length; i++)
                {
                    addShopItem(i, items[i]);
                }

                transform.Find("Title1").gameObject.SetActive(true);
                transform.Find("Title2").gameObject.SetActive(false);
                // Selection runs after the rows exist, because it looks up the toggle of row
                // Item{index+1:00}.
                updateShopItemSelected();
                if (GameObject.Find("Model3") != null)
                    GameObject.DestroyImmediate(GameObject.Find("Model3/Player"));
                transform.Find("CharacterPanel").gameObject.SetActive(false);
                transform.Find("SwitchTitle").gameObject.SetActive(false);
            }
            else if (type == 1)
            {
                // This list is fetched by model_idx+1, while buyEquip and updateShopItemSelected
                // fetch by the career config id.
                Schemas.EquipConfigEquip[] items = EquipConfig.getInstance().findByCareer(model_idx + 1);
                for (int i = 0; i < items.Length; i++)
                {
                    addEquipItem(i, items[i]);
                }

                transform.Find("Title1").gameObject.SetActive(true);
                transform.Find("Title2").gameObject.SetActive(false);
                updateShopItemSelected();

                transform.Find("Bag").gameObject.SetActive(false);
                transform.Find("CharacterPanel").gameObject.SetActive(true);
                transform.Find("SwitchTitle").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("Bag").gameObject.SetActive(true);
                // Six fixed tiers, matching the switch in buyGold.
                addGoldItem(0);
                addGoldItem(1);
                addGoldItem(2);
                addGoldItem(3);
                addGoldItem(4);
                addGoldItem(5);

                transform.Find("Title1").gameObject.SetActive(false);
                transform.Find("Title2").gameObject.SetActive(true);

                updateShopItemSelected();
                if (GameObject.Find("Model3") != null)
                    GameObject.DestroyImmediate(GameObject.Find("Model3/Player"));
                transform.Find("CharacterPanel").gameObject.SetActive(false);
                transform.Find("SwitchTitle").gameObject.SetActive(false);
            }
            parnet.GetComponent<UIGrid>().repositionNow = true;
            //ShopPanel有6个格子,少于个数的隐藏小三角形
            if (parnet.childCount <= 6)
            {
                transform.Find("LastPageSprite").gameObject.SetActive(false);
                transform.Find("NextPageSprite").gameObject.SetActive(false);
            }
            transform.Find("ShopPanel/Panel").GetComponent<UIScrollView>().ResetPosition();

            if (need_scale)
            {
                // Reuses a single TweenScale, and ResetToBeginning restarts it from zero scale on
                // every rebuild.
                TweenScale ts = parnet.GetComponent<TweenScale>();
                if (ts == null)
                {
                    ts = parnet.gameObject.AddComponent<TweenScale>();
                }
                ts.from = Vector3.zero;
                ts.to = Vector3.one;
                ts.duration = 0.3f;
                ts.ResetToBeginning();
                ts.enabled = true;
            }
        }, false, true);
    }

    private void initPanel()
    {
        if (directRecharge)
        {
            type = 2;
        }

        if (directModel)
        {
            // Vocation is turned into the zero-based model index; vocation 2 gives model_idx 1.
            model_idx = Game.player.getVocation() - 1;
        }

        setLabelText("GoldLabel/Value", Bag.gold.ToString());

        // This does not spawn the preview model; selectPage does that on entering the equipment
        // tab.
        updateShopList();
        ResourceHelper.Instantiate("prefab/ui/BagItem", "prefab/ui/BagItem", delegate(string name, UnityEngine.Object res)
        {
            Item[] items = Bag.getAll();
            PanelBase.clearGameObjects(transform.Find("Bag/BagList"));

            for (int i = 0; i < items.Length; i++)
            {
                addBagItem(i, items[i]);
            }
        }, false, true);
    }

    public void quit()
    {
        // Closing is ignored while a MessagePanel is open.
        if (MessagePanel.instance != null)
        {
            return;
        }
        UIContainer.getInstance().activePanel(transform.name, false, false, true, false, false, false);
    }

    public void enter()
    {

        SoundManager.getInstance().play(UIContainer.getInstance().gameObject, "ui_confirm", false, false, true, 1, false);

        bool need_confirm = false;

        // need_confirm is always true here, so tab 0 opens the count dialog and tab 1 the confirm
        // or equip menu; recharge goes straight to payment.
        need_confirm = true;

        if (type == 0)
        {
            buy(1, need_confirm);
        }
        else if (type == 1)
        {
            buyEquip(need_confirm);
        }
        else
        {
            buyGold();
        }
    }

    /// <summary>
    /// The parameter shadows the field, so this.type is assigned explicitly. Switching tabs resets
    /// the selection to the first row and the top of the list.
    /// </summary>
    public void selectPage(int type)
    {
        this.type = type;
        index = 0;
        page = 0;
        transform.Find("ShopPanel/Panel").GetComponent<UIScrollView>().ResetPosition();
        if (type == 1)
        {
            // Entering the equipment tab spawns the preview and shows only the next-page arrow.
            showModel();
            transform.Find("LastPageSprite").gameObject.SetActive(false);
            transform.Find("NextPageSprite").gameObject.SetActive(true);
        }
        else
        {
            if (GameObject.Find("Model3") != null)
            {
                GameObject.DestroyImmediate(GameObject.Find("Model3/Player"));
            }
            transform.Find("LastPageSprite").gameObject.SetActive(false);
            transform.Find("NextPageSprite").gameObject.SetActive(false);
        }
        updateShopList();
    }
    public void changeModel()
    {
        // Only on the equipment tab, it flips model_idx between 0 and 1, spawns that career's
        // preview and rebuilds the list without the tween.
        if (type == 1)
        {
            model_idx = (model_idx + 1) % 2;
            showModel();
            index = 0;
            page = 0;
            updateShopList(false);
        }

    }

}
