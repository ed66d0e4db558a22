/*
 * Reads one player's gamepad input each frame and turns it into item use, skill casts and movement
 * for the PlayerControl handed to start. Update asks isAttackDown for at most one pressed key. L1
 * and R1 move the HUD item selection and L2 uses the selected item. While control is allowed, A to
 * D cast through actionAttack and R2 calls actionBaoqi. When no skill component is running, the
 * directional values from Game move the player, with each step checked by canMoveTo. start must
 * run before Update, since nearly everything reads cntl.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Vallevex;

public class InputPad : MonoBehaviour {
    protected PlayerControl cntl;
    protected Boolean canControl;
    /// <summary>
    /// Time of the last shoulder or trigger press. It is static, so one 0.3 s repeat guard is
    /// shared by every InputPad.
    /// </summary>
    public static float use_lrt_ticket;
    /// <summary>
    /// Map layers found under the Stage object by start and positioned by moveAfterMap.
    /// </summary>
    protected static MapToolBehaviour[] tools;

    private Boolean playerIndexSet = false;
    /// <summary>
    /// Debug text: isAttackDown overwrites it with the raw key values, and Update appends the key
    /// that was pressed.
    /// </summary>
    public String val;
    public String log;

    public static float next_skill_use = 0;
    /// <summary>
    /// Set false by actionAttack once a new sequence starts. While it is false, presses go into the
    /// running sequence instead of starting a new skill.
    /// </summary>
    public bool canUseSkill = true;
    /// <summary>
    /// Time at which each key last began a new skill, written by actionAttack.
    /// </summary>
    public Dictionary<String, float> usedTicketMap = new Dictionary<string, float>();
    void Start() {
    }

    void OnDestroy() {
    }

    public static void DestroyJoy() {

    }

    public static void ResetJoyButton(String key, String icon) {

    }

    public static void ResetAllJoyButton() {

    }

    /// <summary>
    /// With a ScrollRpgToolBehaviour present, a position is allowed only if it maps to a grid cell
    /// that is not an obstacle, and positions off the grid are refused. With no grid tool every
    /// position is allowed.
    /// </summary>
    public static Boolean canMoveTo(Vector3 pos) {
        if (ScrollRpgToolBehaviour.instance != null) {
            ScrollRpgToolBehaviour tool = ScrollRpgToolBehaviour.instance;
            int row = 0;
            int col = 0;
            if (tool.worldPositionToRowCol(pos, out row, out col)) {
                if (tool.isObstalce(row, col)) {
                    return false;
                }
            } else {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Zeroes any part of dir that would push past the grid edge from the current cell. In column 0
    /// a negative x becomes 0 and in the last column a positive x does; rows treat y the same way.
    /// The result of worldPositionToRowCol is not checked here.
    /// </summary>
    public Vector3 adjustDir(Vector3 dir) {
        if (ScrollRpgToolBehaviour.instance != null) {
            ScrollRpgToolBehaviour tool = ScrollRpgToolBehaviour.instance;
            int row = 0;
            int col = 0;
            tool.worldPositionToRowCol(this.transform.localPosition, out row, out col);
            if (col <= 0 && dir.x < 0) {
                dir.x = 0;
            } else if (col >= (tool.grid.col - 1) && dir.x > 0) {
                dir.x = 0;
            }
            if (row <= 0 && dir.y < 0) {
                dir.y = 0;
            } else if (row >= (tool.grid.row - 1) && dir.y > 0) {
                dir.y = 0;
            }
        }
        return dir;
    }

    /// <summary>
    /// Snaps a stick axis to one of eight unit directions in 45° sectors. Vector2.Angle gives 0 to
    /// 180, and a positive cross-product z turns it into 360 minus that. For example, axis (0, 1)
    /// gives 90 with z = 1, so the angle becomes 270 and the method returns (0, 1); axis (0, -1)
    /// stays at 90 and returns (0, -1).
    /// </summary>
    private Vector2 adjustJoy(float axisX, float axisY) {
        Vector2 vDir = new Vector2(axisX, axisY);
        Vector2 to = new Vector2(1, 0);
        float angle = Vector2.Angle(to, vDir);
        if (Vector3.Cross(to, vDir).z > 0) {
            angle = 360 - angle;
        }
        if (angle > 337.5f || angle <= 22.5) {
            return new Vector2(1, 0);
        } else if (angle > 22.5f && angle <= 67.5f) {
            return new Vector2(1, -1).normalized;
        } else if (angle > 67.5f && angle <= 112.5f) {
            return new Vector2(0, -1);
        } else if (angle > 112.5f && angle <= 157.5f) {
            return new Vector2(-1, -1).normalized;
        } else if (angle > 157.5f && angle <= 202.5f) {
            return new Vector2(-1, 0);
        } else if (angle > 202.5f && angle <= 247.5f) {
            return new Vector2(-1, 1).normalized;
        } else if (angle > 247.5f && angle <= 292.5f) {
            return new Vector2(0, 1);
        } else if (angle > 292.5f && angle <= 337.5f) {
            return new Vector2(1, 1).normalized;
        } else {
            return Vector2.zero;
        }
    }

    /// <summary>
    /// Does nothing if the bag item is empty or the game is in Vs mode. Otherwise it spends one and
    /// applies the effect of the config found by the item's type: Hp and Mp go through addHp and
    /// addMp, Angry is added directly and refreshes the HUD, and Atk, Defend and Cri each add an
    /// AttrBuff with duration 120 and the config value.
    /// </summary>
    public void useItem(Item item) {
        if (item.count <= 0) {
            return;
        }
        if (Game.gameMode == GameModeType.Vs) {
            return;
        }
        // The count is spent and saved before the effect is looked up, so the item is used up
        // whichever case matches.
        item.count--;
        Config.saveFile();
        Schemas.ItemConfigItem itemConfig = ItemConfig.getInstance().findByType((int)item.type);
        switch ((ItemType)itemConfig.type) {
            case ItemType.Hp:
                cntl.addHp(itemConfig.value);
                break;
            case ItemType.Mp:
                cntl.addMp(itemConfig.value);
                break;
            case ItemType.Angry:
                cntl.angry += itemConfig.value;
                if (HpPanel.instance != null) {
                    HpPanel.instance.updateOwnerHp();
                }
                break;
            case ItemType.Atk:
            case ItemType.Defend:
            case ItemType.Cri:
                AttrBuff buff = cntl.gameObject.AddComponent<AttrBuff>();
                buff.type = (ItemType)itemConfig.type;
                buff.value = itemConfig.value;
                buff.duration = 120;
                buff.cntl = cntl;
                buff.enable();
                break;
        }
        HpPanel.instance.updatePlayersSelectedCount();
    }
    /// <summary>
    /// Places each After-type layer in proportion to the target's x across the whole map width. For
    /// example, target x 500 on a map 2000 wide gives ratio 0.25, so a layer with speed_ratio 0.5
    /// and view half-width 200 moves to 0.25 × 0.5 × (2000 − 400) = 200. start must have filled
    /// tools before this runs.
    /// </summary>
    public static void moveAfterMap(Vector3 target_pos) {
        if (ScrollRpgToolBehaviour.instance == null) {
            return;
        }
        ScrollRpgToolBehaviour sTool = ScrollRpgToolBehaviour.instance;
        float ratio = target_pos.x / sTool.getTotalWidth();
        for (int i = 0; i < tools.Length; i++) {
            MapToolBehaviour tool = tools[i];
            if (tool.type == MapToolType.After) {
                Vector3 new_pos = tool.transform.localPosition;
                new_pos.x = ratio * tool.speed_ratio * (sTool.getTotalWidth() - WatchPlayerBehaviour.getHalfWidth() * 2);
                tool.transform.localPosition = new_pos;
            }
        }
    }

    /// <summary>
    /// Builds a skill id from 100 plus the player's vocation, followed by a two-digit slot: A is
    /// 00, B 01, C 02 and D 03. A Player1 of vocation 2 pressing C gets "102" + "02" = "10202". Any
    /// other key leaves the slot empty, so the id is just "102".
    /// </summary>
    public string getSkillId(String key) {
        string skill = string.Empty;
        if (key == "A") {
            skill = "00";
        } else if (key == "B") {
            skill = "01";
        } else if (key == "C") {
            skill = "02";
        } else if (key == "D") {
            skill = "03";
        }
        if (cntl.playerType == PlayerType.Player1) {
            skill = (100 + Game.player.getVocation()) + skill;
        } else {
            skill = (100 + Game.player2.getVocation()) + skill;
        }
        return skill;
    }

    // Update is called once per frame
    void Update() {
        // While a FloatAction component is attached, all input is skipped for this frame.
        if (cntl.GetComponent<FloatAction>() != null) {
            return;
        }
        string key = string.Empty;
        Boolean attackDown = isAttackDown(out key);
        // Shoulder keys and L2 work without control, as long as the player is alive. L1 and R1
        // step the HUD selection by −1 and +1, and L2 uses the bag item whose type matches the
        // selected config entry.
        if (cntl.hp > 0 && attackDown) {
            val = val + "\r\n" + key;
            if (key == "L1") {
                if (cntl.playerType == PlayerType.Player1) {
                    HpPanel.instance.changeP1Selected(-1);
                } else {
                    HpPanel.instance.changeP2Selected(-1);
                }
            } else if (key == "R1") {
                if (cntl.playerType == PlayerType.Player1) {
                    HpPanel.instance.changeP1Selected(1);
                } else {
                    HpPanel.instance.changeP2Selected(1);
                }
            } else if (key == "L2") {
                if (cntl.playerType == PlayerType.Player1) {
                    Schemas.ItemConfigItem[] items = ItemConfig.getInstance().getAll();
                    // The HUD selection is used directly as an index into the full item config
                    // array.
                    Schemas.ItemConfigItem item = items[HpPanel.instance.P1Selected];
                    useItem(Bag.findByType((ItemType)item.type));
                } else {
                    Schemas.ItemConfigItem[] items = ItemConfig.getInstance().getAll();
                    Schemas.ItemConfigItem item = items[HpPanel.instance.P2Selected];
                    useItem(Bag.findByType((ItemType)item.type));
                }
            }
        }
        if (cntl.control && canControl) {
            if (UIContainer.getInstance() != null && !UIContainer.getInstance().hasModelPanel()) {
                // On a blocked position, x is nudged one unit toward 0 per frame until the grid
                // check passes.
                Vector3 new_pos = this.transform.localPosition;
                if (ScrollRpgToolBehaviour.instance != null) {
                    if (!canMoveTo(new_pos)) {
                        if (new_pos.x > 0) {
                            new_pos.x--;
                        } else if (new_pos.x < 0) {
                            new_pos.x++;
                        }
                        this.transform.localPosition = new_pos;
                    }
                }
                // Hurt and float animations block casts and walking. The item keys above have
                // already been handled by this point.
                if (cntl.anim.IsPlaying("hurt")) {
                    return;
                }
                if (cntl.anim.IsPlaying("float")) {
                    return;
                }
                if (attackDown) {
                    if (key == "A") {
                        actionAttack(getSkillId(key), key);
                    } else if (key == "B") {
                        actionAttack(getSkillId(key), key);
                    } else if (key == "C") {
                        actionAttack(getSkillId(key), key);
                    } else if (key == "D") {
                        actionAttack(getSkillId(key), key);
                    } else if (key == "R2") {
                        actionBaoqi();
                    }
                }
                // Walking runs only while no skill action component is attached, so a cast stops
                // movement.
                if (GetComponent<BaseSkillAction>() == null && GetComponent<SkillSequenceAction>() == null) {
                    float left = Game.getLeftValue((int)cntl.playerType);
                    float right = Game.getRightValue((int)cntl.playerType);
                    float up = Game.getUpValue((int)cntl.playerType);
                    float down = Game.getDownValue((int)cntl.playerType);
                    // With no direction held the ready animation plays, and if it was already
                    // playing the sound is stopped first.
                    if (left == 0 && right == 0 && up == 0 && down == 0) {
                        if (cntl.anim.IsPlaying("ready")) {
                            cntl.stopSound();
                        }
                        cntl.anim.Play("ready");
                    } else {
                        // Left and right add to x, while up and down both subtract from z with a
                        // factor of 1.5, so the sign of each value sets the direction. With speed
                        // 4, up −1 and deltaTime 0.02, z rises by 0.12.
                        float speed = cntl.speed + cntl.speed_added;
                        Vector3 pos = cntl.transform.localPosition;

                        if (left != 0) {
                            pos.x += speed * left * Time.deltaTime;
                        }
                        if (right != 0) {
                            pos.x += speed * right * Time.deltaTime;
                        }
                        if (up != 0) {
                            pos.z -= speed * up * Time.deltaTime * 1.5f;
                        }
                        if (down != 0) {
                            pos.z -= speed * down * Time.deltaTime * 1.5f;
                        }
                        // The step is taken only if the grid check passes and, unless
                        // Game.playerType is P1, Watch2PlayersBehaviour also accepts it. Otherwise
                        // the player stays put this frame.
                        if (canMoveTo(pos)) {
                            if (Game.playerType == GamePlayerType.P1 || Watch2PlayersBehaviour.instance.canMoveTo(this.gameObject, pos)) {
                                cntl.transform.localPosition = pos;
                                // Facing follows left first, then any nonzero Horizontal axis
                                // input overrides it.
                                if (left != 0) {
                                    cntl.changeOriToLeft();
                                } else {
                                    cntl.changeOriToRight();
                                }
                                if (Input.GetAxis("Horizontal") < 0) {
                                    cntl.changeOriToLeft();
                                } else if (Input.GetAxis("Horizontal") > 0) {
                                    cntl.changeOriToRight();
                                }
                                // Move and the walk sound start only on the switch into moving, so
                                // they are not restarted every frame.
                                if (!cntl.anim.IsPlaying("move")) {
                                    cntl.anim.Play("move");
                                    cntl.playSound("walk", true);
                                }
                            }
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports at most one key per call, in priority order: A to D, then L1, L2, R1 and R2 under a
    /// 0.3 s guard, then the standard joystick buttons when Game.useStandardJoy is set. Values are
    /// cast to int before the comparison with 100, so 100.7 still counts as pressed. On false, key
    /// is left empty.
    /// </summary>
    private Boolean isAttackDown(out string key) {
        key = string.Empty;
        float key10 = SdkUtil.getkeyData((int)cntl.playerType, 10, false, true); //A
        float key11 = SdkUtil.getkeyData((int)cntl.playerType, 11, false, true);  //B
        float key12 = SdkUtil.getkeyData((int)cntl.playerType, 12, false, true); //C
        float key13 = SdkUtil.getkeyData((int)cntl.playerType, 13, false, true); //D
        float key14 = SdkUtil.getkeyData((int)cntl.playerType, 14, false, true); //L1
        float key16 = SdkUtil.getkeyData((int)cntl.playerType, 16, false, true); //R1
        float key15 = SdkUtil.getkeyData((int)cntl.playerType, 15, false, true); //L2
        float key17 = SdkUtil.getkeyData((int)cntl.playerType, 17, false, true); //R2

        val = cntl.playerType + " key:" + key10 + "," + key11 + "," + key12 + "," + key13 + ",l1_key" + key14 + ",r1_key" + key16 + ",l2_key" + key15 + ",r2_key" + key17;
        if ((int)key10 == 100) {
            key = "A";
            return true;
        }
        if ((int)key11 == 100) {
            key = "B";
            return true;
        }
        if ((int)key12 == 100) {
            key = "C";
            return true;
        }
        if ((int)key13 == 100) {
            key = "D";
            return true;
        }
        // One cooldown covers these keys: once any of them fires, all of them are ignored for the
        // next 0.3 s.
        if (Time.time - use_lrt_ticket >= 0.3f) {
            if ((int)key14 == 100) {
                use_lrt_ticket = Time.time;
                key = "L1";
                return true;
            }
            if ((int)key15 == 100) {
                use_lrt_ticket = Time.time;
                key = "L2";
                return true;
            }
            if ((int)key16 == 100) {
                use_lrt_ticket = Time.time;
                key = "R1";
                return true;
            }
            if ((int)key17 == 100) {
                use_lrt_ticket = Time.time;
                key = "R2";
                return true;
            }

            // L2 and R2 also fire on a value of exactly 1, which the checks against 100 above do
            // not catch.
            if (key15 == 1) {
                use_lrt_ticket = Time.time;
                key = "L2";
                return true;
            }
            if (key17 == 1) {
                use_lrt_ticket = Time.time;
                key = "R2";
                return true;
            }
        }
        if (Game.useStandardJoy) {
            // Standard buttons fire on release (GetKeyUp), so holding one down triggers it once.
            if (Input.GetKeyUp(KeyCode.JoystickButton0)) {
                key = "A";
                return true;
            }
            if (Input.GetKeyUp(KeyCode.JoystickButton1)) {
                key = "B";
                return true;
            }
            if (Input.GetKeyUp(KeyCode.JoystickButton2)) {
                key = "C";
                return true;
            }
            if (Input.GetKeyUp(KeyCode.JoystickButton3)) {
                key = "D";
                return true;
            }
            if (Input.GetKeyUp(KeyCode.JoystickButton4)) {
                key = "L1";
                return true;
            }
            if (Input.GetKeyUp(KeyCode.JoystickButton5)) {
                key = "L2";
                return true;
            }
            // The triggers share the shoulder buttons' 0.3 s guard; R2 is "Axis 8", as in Game.
            if (Time.time - use_lrt_ticket >= 0.3f && Input.GetAxis("Axis 9") >= 0.7f) {
                use_lrt_ticket = Time.time;
                key = "R1";
                return true;
            }
            if (Time.time - use_lrt_ticket >= 0.3f && Input.GetAxis("Axis 8") >= 0.7f) {
                use_lrt_ticket = Time.time;
                key = "R2";
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Needs at least 100 angry. It then marks the controller as angry and adds an AngryBuff; angry
    /// itself is not reduced here.
    /// </summary>
    public void actionBaoqi() {
        if (cntl.angry >= 100) {
            cntl.isInAngry = true;
            AngryBuff buff = cntl.gameObject.AddComponent<AngryBuff>();
            buff.cntl = cntl;
        }
    }

    public void actionAttack(String skill, String key) {
        SkillSequenceAction skillSequence = GetComponent<SkillSequenceAction>();
        // While canUseSkill is false, a different key queues its skill as the running sequence's
        // next one, and the same key advances the sequence right away.
        if (!canUseSkill) {
            if (skillSequence.key != key) {
                skillSequence.next_skill = skill;
                skillSequence.next_key = key;
            } else {
                skillSequence.useNext();
            }
            return;
        }
        Schemas.SkillConfigSkillsLvConfig skillConfig = SkillDataConfig.getInstance().findBySkillId(skill, 1);
        // Level 1 of the skill is looked up, and an unknown id does nothing.
        if (skillConfig == null) {
            return;
        }
        cntl.stopSound();
        if (skillSequence != null) {
            // Same key with the continuous chain not yet at its last step: the next step's mana is
            // paid if it costs any, its public cooldown is converted from ms to seconds, and the
            // sequence advances. For example, from step 0 of a 3-step chain whose step 1 costs 10
            // mp with publicCd 500, mp must be at least 10; it is spent and public_cd becomes 0.5.
            if (skillSequence.key == key && skillConfig.continuousSkill != null && skillSequence.step < (skillConfig.continuousSkill.Length - 1)) {
                if (skillConfig.continuousSkill[skillSequence.step + 1].mp > 0) {
                    if (cntl.mp < skillConfig.continuousSkill[skillSequence.step + 1].mp) {
                        return;
                    }
                    cntl.changeMp(-skillConfig.continuousSkill[skillSequence.step + 1].mp);
                }
                skillSequence.public_cd = skillConfig.continuousSkill[skillSequence.step + 1].publicCd / 1000f;
                skillSequence.useNext();
                return;
            } else {
                // A different key destroys the running sequence at once and goes on to start a new
                // one. The same key at the chain's last step returns without doing anything.
                if (skillSequence.key != key) {
                    GameObject.DestroyImmediate(skillSequence);
                } else {
                    return;
                }
            }
        }

        // The key's time is stored before the mana checks below run.
        if (!usedTicketMap.ContainsKey(key)) {
            usedTicketMap.Add(key, 0);
        }
        usedTicketMap[key] = Time.time;
        float public_cd = 0;
        // The first step of each chain is paid up front. When both chains cost mana, public_cd
        // ends up with the hurt-trigger value.
        if (skillConfig.continuousSkill != null && skillConfig.continuousSkill[0].mp > 0) {
            if (cntl.mp < skillConfig.continuousSkill[0].mp) {
                return;
            }
            cntl.changeMp(-skillConfig.continuousSkill[0].mp);
            public_cd = skillConfig.continuousSkill[0].publicCd / 1000f;
        }

        if (skillConfig.hurtTriggerSkill != null && skillConfig.hurtTriggerSkill[0].mp > 0) {
            if (cntl.mp < skillConfig.hurtTriggerSkill[0].mp) {
                // Nothing is cast, so the mana the continuous chain took goes back.
                if (skillConfig.continuousSkill != null && skillConfig.continuousSkill[0].mp > 0) cntl.changeMp(skillConfig.continuousSkill[0].mp);
                return;
            }
            cntl.changeMp(-skillConfig.hurtTriggerSkill[0].mp);
            public_cd = skillConfig.hurtTriggerSkill[0].publicCd / 1000f;
        }
        // Steps are the continuous chain followed by the hurt-trigger chain, skipping any resource
        // id with no template. The sequence starts on the first step's atoms.
        List<SkillTemplate> steps = new List<SkillTemplate>();
        if (skillConfig.continuousSkill != null) {
            for (int i = 0; i < skillConfig.continuousSkill.Length; i++) {
                SkillTemplate step = SkillConfig.findSkill(skillConfig.continuousSkill[i].resourceId);
                if (step == null) {
                    continue;
                }
                steps.Add(step);
            }
        }
        if (skillConfig.hurtTriggerSkill != null) {
            for (int i = 0; i < skillConfig.hurtTriggerSkill.Length; i++) {
                SkillTemplate step = SkillConfig.findSkill(skillConfig.hurtTriggerSkill[i].resourceId);
                if (step == null) {
                    continue;
                }
                steps.Add(step);
            }
        }
        skillSequence = this.gameObject.AddComponent<SkillSequenceAction>();
        skillSequence.atoms = new List<SkillAtomTemplate>(steps[0].atoms);
        skillSequence.steps = steps.ToArray();
        skillSequence.step = 0;
        skillSequence.key = key;
        skillSequence.skill_id = skill;
        skillSequence.public_cd = public_cd;

        skillSequence.enable();
        // From here on, presses take the queueing branch at the top of this method.
        canUseSkill = false;
    }
    /// <summary>
    /// Fills the sprite from 0 to 1 over cd milliseconds, updating every 0.05 s and stopping once
    /// it reaches 1. With cd 2000 the fill is 0.5 after one second.
    /// </summary>
    IEnumerator actionCD(int cd, UISprite button_sprite) {
        float start_time = Time.time;
        button_sprite.fillAmount = 0;
        while (true) {
            button_sprite.fillAmount = (Time.time - start_time) / (cd / 1000f);
            if (button_sprite.fillAmount >= 1) {
                break;
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Must run before Update: it binds the controller, enables control and collects map tools from
    /// Stage when Stage exists. tools is static, so the most recent start call sets it for every
    /// InputPad.
    /// </summary>
    public virtual void start(PlayerControl cntl) {
        this.cntl = cntl;
        canControl = true;
        if (GameObject.Find("Stage") != null) {
            tools = GameObject.Find("Stage").GetComponentsInChildren<MapToolBehaviour>();
        }
    }

    /// <summary>
    /// Only clears canControl; the item keys in Update still work afterwards.
    /// </summary>
    public virtual void stop() {
        canControl = false;
    }

}
