/*
 * Runs one stage of a tollgate. The static prepare builds the stage model, NPCs, tiles and player
 * objects and attaches a Zone, whose Start copies the scene's monster entries into a pending list.
 * A repeating checkBornMonster spawns pending entries according to their appear mode and tracks
 * live monster ids per batch; onMonsterDead empties those batches. When both lists are empty it
 * either reveals the go NPC or shows the win result. Player deaths start a revive countdown that
 * may end the run, and Update handles joining, paid revives, pausing and the low-HP screen effect.
 * Shared state lives in statics on Zone and Game, and gotoNextStage calls unprepare before calling
 * prepare again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Schemas;
using Vallevex;

public class Zone : MonoBehaviour {
    /// <summary>
    /// Time.time when Start ran. checkBornMonster subtracts it to report the clearance time in
    /// seconds.
    /// </summary>
    private float start_time;

    /// <summary>
    /// Assigned by prepare right after AddComponent, which is before Start reads its monster list.
    /// </summary>
    public SceneMap scene;

    /// <summary>
    /// Spawn entries whose spawning has not started yet. An entry leaves the list as soon as its
    /// spawn coroutine starts, so an empty list means every entry has been launched.
    /// </summary>
    public List<ZoneMonsterBornInfo> monsters = new List<ZoneMonsterBornInfo>();
    /// <summary>
    /// Live monster ids grouped by spawn entry idx. A group is created on the first spawn of its
    /// idx and is removed by onMonsterDead once it is empty and nothing is left to spawn for it.
    /// </summary>
    public List<ZoneMonsterBatchInfo> batchMonsters = new List<ZoneMonsterBatchInfo>();
    /// <summary>
    /// Set in Awake. prepare's player callback uses it to start checkBornMonster on the current
    /// Zone.
    /// </summary>
    public static Zone instance;

    /// <summary>
    /// Set by prepare. When stage.nextId[0].id is 0, checkBornMonster treats the stage as the last
    /// one.
    /// </summary>
    public static TollgateConfigTollgate tollgate;
    public static TollgateConfigTollgateStage stage;
    public static bool single = true;

    /// <summary>
    /// Read by checkBornMonster as the divisor of the combo rate. This class never writes it.
    /// </summary>
    public static float total_monster_exist_time;
    /// <summary>
    /// True while a join selection coroutine runs, which stops Update from starting another one.
    /// The selection coroutine and prepare reset it.
    /// </summary>
    public static bool waittingFor2P;

    /// <summary>
    /// Idx of the batch that was announced last. In Endless mode RoundPanel opens once each time
    /// this changes.
    /// </summary>
    public int last_batch;

    /// <summary>
    /// Gates joining in Update and the join prompts after the countdown. It is false by default,
    /// and nothing in this class sets it.
    /// </summary>
    public bool can_join_in_game = false;

    public static float last_visible_ticket = 0;

    /// <summary>
    /// Stays true while actionRevivieCounter runs, so checkBornMonster starts only one countdown in
    /// single-player mode.
    /// </summary>
    public bool isReviveCounter = false;

    /// <summary>
    /// createDrop rolls gold drops only while this is 100 or less. This class never changes it.
    /// </summary>
    public static int gold = 0;

    /// <summary>
    /// pause returns at once while this is false. prepare sets it back to true.
    /// </summary>
    public static bool isCanPause = true;

    private void Start() {
        // Unloads assets that are no longer referenced before the stage music starts.
        Resources.UnloadUnusedAssets();
        MusicManager.getInstance().play("zone_bg2",true,0.3f);
        start_time = Time.time;

        // Each raw entry gets a wrapper whose count is a working copy that drops by one per spawn,
        // while raw.count keeps the planned total. An entry with count 3 goes to 2, 1 and 0.
        foreach(SceneMapMonster m in scene.monster) {
            ZoneMonsterBornInfo info = new ZoneMonsterBornInfo();
            info.raw = m;
            info.count = info.raw.count;
            monsters.Add(info);
        }
    }

    private void Awake() {
        instance = this;
    }


    private void OnDestroy() {
    }

    /// <summary>
    /// Linear search. It returns null when no batch with that idx has spawned yet or when its batch
    /// has already been removed.
    /// </summary>
    private ZoneMonsterBatchInfo findBatchInfo(int batchIdx) {
        return batchMonsters.Find(delegate(ZoneMonsterBatchInfo obj) {
            return obj.batchIdx == batchIdx;
        });
    }

    /// <summary>
    /// Entry-specific music wins. Otherwise monsters of type 1 switch the track to damage_bg. A
    /// movie name plays the file mp4/&lt;name&gt;.mp4. The monster itself is created
    /// asynchronously, so the batch registration below happens only when the callback runs.
    /// </summary>
    private void generateMonster(ZoneMonsterBornInfo born) {
        if (!string.IsNullOrEmpty(born.raw.appear_play_MusicControl)) {
            MusicManager.getInstance().play(born.raw.appear_play_MusicControl, true, MusicManager.getInstance().getVolume());
        }else{
            MonsterConfigMonster mob = MonsterConfig.findById(born.raw.id);
            if(mob.type==1){
                MusicManager.getInstance().play("damage_bg", true, MusicManager.getInstance().getVolume());
            }
        }
        if (!string.IsNullOrEmpty(born.raw.appear_play_movie)) {
            Handheld.PlayFullScreenMovie("mp4/" + born.raw.appear_play_movie + ".mp4", Color.black, FullScreenMovieControlMode.Hidden);
        }
        // The prefab is placed at the entry's coordinates, with its body child lowered by 4 and
        // turned 90 degrees on Y.
        MonsterConfig.createMonster(born.raw.id, delegate(string name, Object obj) {
            GameObject monster;

            monster = obj as GameObject;

            monster.transform.localPosition = new Vector3(born.raw.x, born.raw.y, born.raw.z);
            monster.transform.localEulerAngles = Vector3.zero;
            monster.transform.Find("body").localPosition = new Vector3(0, -4, 0);
            monster.transform.Find("body").localEulerAngles = new Vector3(0, 90, 0);
            monster.transform.Find("body").localScale = Vector3.one;

            MonsterConfigMonster template = MonsterConfig.findById(born.raw.id);
            // attr is looked up again through the template's own id, and the spawn id is written
            // to BaseControl.
            monster.GetComponent<MonsterControl>().attr = MonsterConfig.findById(template.id.ToString());
            monster.GetComponent<BaseControl>().id = born.raw.id;
            monster.GetComponent<MonsterControl>().batchIdx = born.raw.idx;
            // Pre-increments the shared static counter, so each monster spawned here gets a new
            // id. If the counter was 7, this monster gets 8.
            monster.GetComponent<MonsterControl>().monsterid = ++MonsterControl.monster_id_count;
            // Keeps the wrapper so that onMonsterDead can check whether the entry still has spawns
            // left.
            monster.GetComponent<MonsterControl>().raw = born;
            monster.GetComponent<MonsterControl>().player_name = template.name;
            monster.GetComponent<MonsterControl>().hasAi = true;

            BaseAppearBehaviour appear_mono;
            // appear_mono names a component type that is resolved by reflection and added to the
            // monster. It is then configured from the parsed appear_params string.
            appear_mono = monster.AddComponent(System.Type.GetType(born.raw.appear_mono)) as BaseAppearBehaviour;
            appear_mono.initWithParams(Config.fromStromgToParams(born.raw.appear_params));

            // Registers the id under the entry's idx, creating the batch on that idx's first
            // spawn.
            ZoneMonsterBatchInfo batch = findBatchInfo(born.raw.idx);
            if (batch == null) {
                batch = new ZoneMonsterBatchInfo();
                batch.batchIdx = born.raw.idx;
                batchMonsters.Add(batch);
            }
            batch.monsterIds.Add(monster.GetComponent<MonsterControl>().monsterid);
        });
    }

    /// <summary>
    /// Copies the live HP and MP into Game.player before unprepare destroys the player object. It
    /// loads the first listed next stage, stops this Zone's repeating checks, removes this Zone
    /// while keeping the Stage model (unprepare(false)), and calls prepare with need_create false
    /// so the model is reused.
    /// </summary>
    public void gotoNextStage() {
        PlayerControl p = Game.playerObject.GetComponent<PlayerControl>();
        Game.player.setHp(p.hp);
        Game.player.setMp(p.mp);

        LoadingPanel.tollgateStage = TollgateConfig.findStageById(tollgate.id, stage.nextId[0].id);
        LoadingPanel.type = LoadingEventType.EnterTollgate;
        CancelInvoke();
        unprepare(false);
        prepare(tollgate, LoadingPanel.tollgateStage, false);
    }

    //复活计数
    IEnumerator actionRevivieCounter() {
        // The countdown starts at 9 and shows each tick on the Join/Counter label.
        int counter = 9;
        bool need_re_check = false;
        isReviveCounter = true;

        float det_time = 0;

        // In single-player mode the seconds are counted from deltaTime so that revive input can be
        // polled every frame. deltaTime follows timeScale, so with the 1.15 set by prepare each
        // tick takes about 0.87 real seconds.
        if (Game.playerType == GamePlayerType.P1) {
            HpPanel.instance.transform.Find("Join/Counter").gameObject.SetActive(true);
            while (counter > 0) {
                det_time += Time.deltaTime;
                if (det_time >= 1) {
                    det_time = 0;
                    counter--;

                    PanelBase.setLabelText(HpPanel.instance.transform.Find("Join"), "Counter", counter.ToString());
                }
                //键盘绑定复活功能
                if (Game.playerObject.GetComponent<BaseControl>().hp <= 0 && SdkUtil.getkeyData(0, 24, false, true) == 100 && Bag.gold >= 30) {
                    // A revive costs 30 gold and is saved at once. The break ends the countdown
                    // early, and the checks below then see a living player 1.
                    Bag.gold -= 30;
                    Config.saveFile();
                    HpPanel.instance.updateGold();
                    Game.playerObject.GetComponent<PlayerControl>().revivie();

                    HpPanel.instance.transform.Find("Panel").gameObject.SetActive(true);

                    Game.reviveTimes++;
                    break;
                }
                // The same revive path for a standard joystick, triggered when button 0 is
                // released.
                if (Game.useStandardJoy && Game.playerObject.GetComponent<BaseControl>().hp <= 0 && Input.GetKeyUp(KeyCode.JoystickButton0) && Bag.gold >= 30) {
                    Bag.gold -= 30;
                    Config.saveFile();
                    HpPanel.instance.updateGold();
                    Game.playerObject.GetComponent<PlayerControl>().revivie();

                    HpPanel.instance.transform.Find("Panel").gameObject.SetActive(true);

                    Game.reviveTimes++;
                    break;
                }
                // Yields one frame and then holds while a pause panel exists, so the countdown
                // freezes during a pause.
                yield return null;
                while (PausePanel.instance != null) {
                    yield return null;
                }
            }
        } else {
            // In two-player mode there is no revive polling here, since Update handles it. Each
            // tick is one scaled second.
            HpPanel.instance.transform.Find("Join/Counter").gameObject.SetActive(true);
            while (counter > 0) {
                counter--;

                PanelBase.setLabelText(HpPanel.instance.transform.Find("Join"), "Counter", counter.ToString());
                yield return new WaitForSeconds(1);
                while (PausePanel.instance != null) {
                    yield return null;
                }
            }
        }
        // If neither player is present and alive, the run fails and the coroutine ends without
        // restarting the wave checks.
        if (Game.playerObject == null || Game.playerObject.GetComponent<BaseControl>().hp <= 0) {
            if (Game.player2Object == null || Game.player2Object.GetComponent<BaseControl>().hp <= 0) {
                failedFinish();
                isReviveCounter = false;
                yield break;
            }
        }
        // Dead players are destroyed. When joining is allowed, the matching join prompt is shown.
        if (Game.playerObject != null && Game.playerObject.GetComponent<BaseControl>().hp <= 0) {
            Destroy(Game.playerObject);

            if (can_join_in_game) {
                HpPanel.instance.transform.Find("Join/1").gameObject.SetActive(true);
            }
        }
        if (Game.player2Object != null && Game.player2Object.GetComponent<BaseControl>().hp <= 0) {
            Destroy(Game.player2Object);

            if (can_join_in_game) {
                HpPanel.instance.transform.Find("Join/2").gameObject.SetActive(true);
            }
        }
        // Unless both players are alive again, the mode is reset to single player. processCamera
        // then attaches the matching camera watcher, and spawning resumes.
        if (Game.playerObject == null || Game.playerObject.GetComponent<BaseControl>().hp <= 0 || Game.player2Object == null || Game.player2Object.GetComponent<BaseControl>().hp <= 0) {
            Game.playerType = GamePlayerType.P1;
        }

        // Hides the counter and the Join/3 element before spawning resumes.
        HpPanel.instance.transform.Find("Join/Counter").gameObject.SetActive(false);
        HpPanel.instance.transform.Find("Join/3").gameObject.SetActive(false);

        processCamera();
        // Restarts the wave checks, which checkBornMonster cancelled when it saw the death. The
        // first check runs after 2 seconds and then every second.
        InvokeRepeating("checkBornMonster", 2.0F, 1F);

        isReviveCounter = false;
    }

    /// <summary>
    /// Shows a lost result. Its finish callback remembers the current loading type, sets EnterCopy
    /// and loads LoginScene.
    /// </summary>
    private void failedFinish() {
        CopyResultPanel.win = false;
        CopyResultPanel.delegateFinish = delegate() {
            LoadingPanel.lastType = LoadingPanel.type;
            LoadingPanel.type = LoadingEventType.EnterCopy;
            Application.LoadLevel("LoginScene");
        };
        UIContainer.getInstance().activePanel("CopyResultPanel", true, true, true, false, false, false);
    }

    /// <summary>
    /// Runs once a second through InvokeRepeating. It has three cases: the stage is cleared with a
    /// next stage, the last stage is cleared, or entries are still pending. Death handling follows
    /// in every case.
    /// </summary>
    private void checkBornMonster() {
        if (monsters.Count == 0) {
            if (batchMonsters.Count == 0) {
                // This stage is cleared and a next stage exists, so the hidden go NPC is revealed.
                if (stage.nextId[0].id != 0) {
                    if (GameObject.Find("_Npc") != null) {
                        NpcControl[] npcs = GameObject.Find("_Npc").GetComponentsInChildren<NpcControl>();
                        NpcControl go = System.Array.Find<NpcControl>(npcs, delegate(NpcControl obj) {
                            return obj.npc_template.npc_type == 3; // NPC type 3 is "go"
                        });
                        if (go != null) {
                            // prepare hid this NPC with scale zero. It moves to a fixed point (10,
                            // .7, 2), regains full scale and is enabled. Because this runs every
                            // second, the panel is opened only when it is not already active.
                            go.transform.localPosition = new Vector3(10, .7f, 2);
                            go.transform.localScale = Vector3.one;
                            go.enabled = true;

                            if (!UIContainer.getInstance().isPanelActive("CopyGoPanel")) {
                                UIContainer.getInstance().activePanel("CopyGoPanel", true, false, true, false, false, false);
                            }
                        }
                    }

                    // While players wait at the go NPC, their HP, MP and angry values are copied
                    // into Game each tick so the next stage can read them.
                    if (Game.playerObject != null) {
                        BaseControl ctl = Game.playerObject.GetComponent<BaseControl>();
                        Game.player.setHp(ctl.hp);
                        Game.player.setMp(ctl.mp);
                        Game.player.setAngry(ctl.angry);
                    }
                    if (Game.player2Object != null) {
                        BaseControl ctl = Game.player2Object.GetComponent<BaseControl>();
                        Game.player2.setHp(ctl.hp);
                        Game.player2.setMp(ctl.mp);
                        Game.player2.setAngry(ctl.angry);
                    }
                } else {
                    // The last stage is cleared, so the score values are gathered. Each value is
                    // truncated to whole seconds.
                    int combo_rate;
                    int monster_exist_time;
                    int monster_killed_speed;

                    combo_rate = (int)ComboPanel.instance.combo_duration_time;
                    monster_exist_time = (int)Zone.total_monster_exist_time;
                    // The seconds since this stage's Zone started.
                    monster_killed_speed = (int)(Time.time - start_time);

                    // For example 7 / 10 gives 0.7. A zero total exist time yields 0 rather than a
                    // divide-by-zero exception.
                    CopyScorePanel.mfcontinuSkillRote = monster_exist_time != 0 ? combo_rate / (float)monster_exist_time : 0;
                    CopyScorePanel.mIclearanceTime = monster_killed_speed;

                    // The highest combo reached is passed on as is.
                    CopyScorePanel.mIhightDoubleHit = ComboPanel.instance.max_combo;

                    CopyResultPanel.win = true;
                    // Stops every invoke on this Zone so that the result is shown only once.
                    CancelInvoke();
                    Game.pass = true;

                    // Records this tollgate's history with the value 3 and saves it before the
                    // result panel opens.
                    CopyConfig.updateCopyHistoryInfo(tollgate.id, 3);
                    Config.saveFile();

                    CopyResultPanel.win = true;

                    CopyResultPanel.delegateFinish = delegate() {
                        // No history entry marks a first clear. That sets openNewZone and stores
                        // the next copy id, or sets hasFinishAll when next_copy is 0. A repeat
                        // clear only checks for the final copy.
                        if (CopyConfig.findCopyHistoryInfo(tollgate.id) == null) {
                            Game.openNewZone = true;
                            CopyConfigCopy copy = CopyConfig.findById(Zone.tollgate.id);

                            if (copy.next_copy == 0) {
                                Game.hasFinishAll = true;
                            } else {
                                Game.openNewZoneId = copy.next_copy.ToString();
                            }
                        } else {
                            CopyConfigCopy copy = CopyConfig.findById(Zone.tollgate.id);

                            if (copy.next_copy == 0) {
                                Game.hasFinishAll = true;
                            }
                        }

                        UIContainer.getInstance().activePanel("CopyScorePanel", true, true, true, false, false, false);
                    };
                    UIContainer.getInstance().activePanel("CopyResultPanel", true, true, true, false, false, false);

                    // Disabling the component stops Update for this Zone. The invokes were already
                    // cancelled above.
                    enabled = false;

                    if (Game.playerObject != null) {
                        // GhostAction components are removed at once from both players once the
                        // stage is won.
                        GhostAction ghost_action = Game.playerObject.GetComponent<GhostAction>();
                        if (ghost_action != null) {
                            DestroyImmediate(ghost_action);
                        }
                    }
                    if (Game.player2Object != null) {
                        GhostAction ghost_action = Game.player2Object.GetComponent<GhostAction>();
                        if (ghost_action != null) {
                            DestroyImmediate(ghost_action);
                        }
                    }
                }
            }
        } else {
            // While entries are pending, each living player gains angry_added anger and 1 +
            // mp_added MP per tick. For example, mp_added 2 gives 3 MP a second.
            if (Game.playerObject != null && Game.playerObject.GetComponent<PlayerControl>().hp > 0) {
                PlayerControl p = Game.playerObject.GetComponent<PlayerControl>();
                p.angry += p.angry_added;
                p.addMp(1 + p.mp_added);
            }
            if (Game.player2Object != null && Game.player2Object.GetComponent<PlayerControl>().hp > 0) {
                PlayerControl p = Game.player2Object.GetComponent<PlayerControl>();
                p.angry += p.angry_added;
                p.addMp(1 + p.mp_added);
            }

            // Removing the current entry shifts the later ones down, so i-- makes the next pass
            // read the same index. With [A, B], removing A at i = 0 sets i to -1, then 0, which is
            // B.
            for (int i = 0; i < monsters.Count; i++) {
                ZoneMonsterBornInfo info = monsters[i];
                switch ((AppearMode)info.raw.appear_mode) {
                    // AtOnce entries start spawning on the first check.
                    case AppearMode.AtOnce:
                        StartCoroutine(actionAppearInRange(info));
                        monsters.Remove(info);
                        i--;

                        break;
                    case AppearMode.InRange:
                        // The trigger area is centred on the entry's x and z. With x = 10 and a
                        // range_x of 6, it spans 7 to 13 on X. It lies in the XZ plane.
                        Rect rect = new Rect(info.raw.x - info.raw.appear_mode_in_range_x / 2f, info.raw.z - info.raw.appear_mode_in_range_z / 2f, info.raw.appear_mode_in_range_x, info.raw.appear_mode_in_range_z);

                        // Only player 1's position is tested.
                        if (rect.Contains(new Vector2(Game.playerObject.transform.position.x, Game.playerObject.transform.position.z))) {
                            StartCoroutine(actionAppearInRange(info));
                            monsters.Remove(info);
                            i--;
                        }

                        break;
                    case AppearMode.OneByOne:
                        // OneByOne waits on the batch prevIdx. It may spawn when that batch has no
                        // live monsters, or when its live count plus this entry's remaining count
                        // is at most the reset value. With reset 5 and count 3, 2 alive gives 5
                        // and spawns, but 3 alive gives 6 and waits.
                        ZoneMonsterBatchInfo batch = findBatchInfo(info.raw.prevIdx);
                        if (batch == null || info.count + batch.monsterIds.Count <= info.raw.appear_mode_one_by_one_reset) {
                            // It also waits while an entry with idx equal to prevIdx is still
                            // pending, so a later batch never starts before the one it follows.
                            ZoneMonsterBornInfo batch_out = monsters.Find(delegate(ZoneMonsterBornInfo obj) {
                                return obj.raw.idx == info.raw.prevIdx;
                            });
                            if (batch_out == null) {
                                StartCoroutine(actionAppearInRange(info));
                                monsters.Remove(info);
                                i--;
                            }
                        }

                        break;
                }
            }
        }

        // With one player, a death opens the join prompt and starts the revive countdown once;
        // isReviveCounter stops a second countdown. In Endless mode the run ends at once instead.
        // CancelInvoke stops further wave checks until the countdown restarts them.
        // Player 1 may be gone while player 2 plays on alone after the countdown.
        if (Game.playerType == GamePlayerType.P1 && Game.playerObject != null && Game.playerObject.GetComponent<BaseControl>().hp <= 0) {
            // In Endless mode there is no revive. The result screen returns to LoginScene just as
            // failedFinish does.
            CopyResultPanel.win = false;

            if (Game.gameMode != GameModeType.Endless) {
                HpPanel.instance.openJoin(2);

                if (!isReviveCounter) {
                    StartCoroutine("actionRevivieCounter");
                }
            } else {
                CopyResultPanel.win = false;

                CopyResultPanel.delegateFinish = delegate() {
                    LoadingPanel.lastType = LoadingPanel.type;
                    LoadingPanel.type = LoadingEventType.EnterCopy;
                    Application.LoadLevel("LoginScene");
                };
                UIContainer.getInstance().activePanel("CopyResultPanel", true, true, true, false, false, false);
            }
            CancelInvoke();
        } else if (Game.playerType == GamePlayerType.P2) {
            if (Game.playerObject.GetComponent<BaseControl>().hp <= 0) {
                HpPanel.instance.openJoin(0);
            }
            if (Game.player2Object.GetComponent<BaseControl>().hp <= 0) {
                HpPanel.instance.openJoin(1);
            }

            if (Game.playerObject.GetComponent<BaseControl>().hp <= 0 && Game.player2Object.GetComponent<BaseControl>().hp <= 0) {
                StopCoroutine("actionRevivieCounter");
                StartCoroutine("actionRevivieCounter");
                CancelInvoke();
            }
        }
    }

    /// <summary>
    /// Spawns raw.count monsters, one per raw.delay seconds, and counts down born.count. With count
    /// 3 and delay 2, spawns happen at 0, 2 and 4 seconds, and the coroutine ends 2 seconds after
    /// the last one.
    /// </summary>
    private IEnumerator actionAppearInRange(ZoneMonsterBornInfo born) {
        int i = 0;
        while (i < born.raw.count) {
            // In Endless mode the batch idx becomes the round number, shown once when the batch
            // changes.
            if (last_batch != born.raw.idx) {
                last_batch = born.raw.idx;

                if (Game.gameMode == GameModeType.Endless) {
                    RoundPanel.round = born.raw.idx;
                    UIContainer.getInstance().activePanel("RoundPanel", true, false, true, false, false, false);
                }
            }
            generateMonster(born);
            born.count--;
            yield return new WaitForSeconds(born.raw.delay);
            i++;
        }
    }

    /// <summary>
    /// Player 2 picks a career with input device 1. Key 3 reading -1 moves left and key 4 reading 1
    /// moves right, wrapping at both ends; with 4 careers, left from 0 gives 3. After each move the
    /// coroutine pauses for half a second. Key 24 reading 100 confirms: the mode becomes P2, the
    /// vocation is set, player 2 is created and the join lock is released.
    /// </summary>
    private IEnumerator actionSelect2P() {
        yield return new WaitForSeconds(.5f);

        InitConfigCareer[] careers;
        int sel = 0;

        careers = CareerFoundConfigData.getInstance().getCareerConfig();

        HpPanel.instance.update2PVocation(careers[sel].id);

        while (true) {
            float p_left;
            float p_right;

            p_left = SdkUtil.getkeyData(1,3,false,true);
            p_right = SdkUtil.getkeyData(1,4,false,true);

            if (p_left == -1) {
                sel--;
                if (sel < 0) {
                    sel = careers.Length - 1;
                }
                HpPanel.instance.update2PVocation(careers[sel].id);
                yield return new WaitForSeconds(.5f);
            } else if (p_right == 1) {
                sel++;
                if (sel > careers.Length - 1) {
                    sel = 0;
                }
                HpPanel.instance.update2PVocation(careers[sel].id);
                yield return new WaitForSeconds(.5f);
            } else if (SdkUtil.getkeyData(1,24,false,true)==100) {
                Game.playerType = GamePlayerType.P2;
                Game.player2.setVocation(careers[sel].id);
                createPlayer2();
                break;
            }
            yield return null;
        }

        waittingFor2P = false;
    }

    /// <summary>
    /// The same career selection on input device 0 for player 1, used after player 1 has died. It
    /// also sets the mode to P2 and creates player 1 at player 2's position.
    /// </summary>
    private IEnumerator actionSelect1P() {
        yield return new WaitForSeconds(.5f);

        InitConfigCareer[] careers;
        int sel = 0;

        careers = CareerFoundConfigData.getInstance().getCareerConfig();

        HpPanel.instance.update1PVocation(careers[sel].id);

        while (true) {
            float p_left;
            float p_right;

            p_left =  SdkUtil.getkeyData(0,3,false,true);
            p_right = SdkUtil.getkeyData(0,4,false,true);

            if (p_left == -1) {
                sel--;
                if (sel < 0) {
                    sel = careers.Length - 1;
                }
                HpPanel.instance.update1PVocation(careers[sel].id);
                yield return new WaitForSeconds(.5f);
            } else if (p_right == 1) {
                sel++;
                if (sel > careers.Length - 1) {
                    sel = 0;
                }
                HpPanel.instance.update1PVocation(careers[sel].id);
                yield return new WaitForSeconds(.5f);
            }else if (SdkUtil.getkeyData(0,24,false,true)==100) {
                Game.playerType = GamePlayerType.P2;
                Game.player.setVocation(careers[sel].id);
                createPlayer();
                break;
            }

            yield return null;
        }

        waittingFor2P = false;
    }

    /// <summary>
    /// Rebuilds player 1 at player 2's position. It activates weapon 0 and then the weapon of each
    /// equipped item that matches player 1's career. It adds a red ring effect and the entry
    /// effect, then updates the camera watcher.
    /// </summary>
    private void createPlayer() {
        ResourceHelper.Instantiate(Game.getPrefabFromCareer(Game.player.getVocation()), Game.getPrefabFromCareer(Game.player.getVocation()), delegate(string objname, Object res) {
            Game.initPlayer();

            GameObject player = Instantiate(res) as GameObject;
            player.name = "Player";
            player.transform.localScale = Vector3.one;
            player.transform.localPosition = Game.player2Object.transform.localPosition;
            player.transform.localEulerAngles = Vector3.zero;
            player.transform.Find("body").localEulerAngles = new Vector3(0, 90, 0);
            PlayerControl p1 = player.AddComponent<PlayerControl>();
            p1.playerType = GamePlayerType.P1;
            Game.playerObject = player;

            player.SetActive(true);

            p1.activeWeapon(0);

            Equip[] equips = Bag.findEquipEquipedByCareer(Game.player.getVocation());

            for (int i = 0; i < equips.Length; i++) {
                // Equip ids are parsed as integers to look up the equipment config.
                EquipConfigEquip equip = EquipConfig.getInstance().findById(int.Parse(equips[i].id));
                if (equip.career == Game.player.getVocation()) {
                    p1.activeWeapon(int.Parse(equip.id));
                }
            }

            ResourceHelper.Instantiate("effect/jiaodiguangquan", "effect/jiaodiguangquan", delegate(string name, Object jt_res) {
                GameObject jt_effect = Instantiate(jt_res) as GameObject;
                jt_effect.transform.parent = player.transform;
                jt_effect.transform.localScale = ((GameObject)jt_res).transform.localScale;
                jt_effect.transform.localPosition = new Vector3(0, 0, 0);
                jt_effect.transform.localEulerAngles = ((GameObject)jt_res).transform.localEulerAngles;
                jt_effect.renderer.material.SetColor("_TintColor", Color.red);
            });
            ResourceHelper.Instantiate("effect/chuansongjinru", "effect/chuansongjinru", delegate(string name, Object obj_res) {
                GameObject build = Instantiate(obj_res) as GameObject;
                build.transform.parent = player.transform;
                build.transform.localScale = Vector3.one;
                build.transform.localEulerAngles = Vector3.zero;
                build.transform.localPosition = Vector3.zero;
            });

            processCamera();
        });
    }

    /// <summary>
    /// Rebuilds player 2 at player 1's position, with its face gear from the Bag and a blue ring
    /// effect. It then updates the camera watcher for two players.
    /// </summary>
    private void createPlayer2() {
        ResourceHelper.Instantiate(Game.getPrefabFromCareer(Game.player2.getVocation()), Game.getPrefabFromCareer(Game.player2.getVocation()), delegate(string objname, Object res) {
            Game.initPlayer2();

            GameObject player = Instantiate(res) as GameObject;
            player.name = "Player2";
            player.transform.localScale = Vector3.one;
            player.transform.localPosition = Game.playerObject.transform.localPosition;
            player.transform.localEulerAngles = Vector3.zero;
            player.transform.Find("body").localEulerAngles = new Vector3(0, 90, 0);
            PlayerControl p2 = player.AddComponent<PlayerControl>();
            p2.playerType = GamePlayerType.P2;
            Game.player2Object = player;

            player.SetActive(true);

            p2.activeWeapon(0);
            Bag.equipFace(p2);

            ResourceHelper.Instantiate("effect/jiaodiguangquan", "effect/jiaodiguangquan", delegate(string name, Object jt_res) {
                GameObject jt_effect = Instantiate(jt_res) as GameObject;
                jt_effect.transform.parent = player.transform;
                jt_effect.transform.localScale = ((GameObject)jt_res).transform.localScale;
                jt_effect.transform.localPosition = new Vector3(0, 0, 0);
                jt_effect.transform.localEulerAngles = ((GameObject)jt_res).transform.localEulerAngles;
                jt_effect.renderer.material.SetColor("_TintColor", Color.blue);
            });
            ResourceHelper.Instantiate("effect/chuansongjinru", "effect/chuansongjinru", delegate(string name, Object obj_res) {
                GameObject build = Instantiate(obj_res) as GameObject;
                build.transform.parent = player.transform;
                build.transform.localScale = Vector3.one;
                build.transform.localEulerAngles = Vector3.zero;
                build.transform.localPosition = Vector3.zero;
            });

            processCamera();
        });
    }

    /// <summary>
    /// Removes both kinds of watcher from the main camera's parent before adding one, so only one
    /// of the two kinds is attached. DestroyImmediate removes the old one before the new one is
    /// added.
    /// </summary>
    private static void processCamera() {
        WatchPlayerBehaviour watcher;

        watcher = Camera.main.transform.parent.GetComponent<WatchPlayerBehaviour>();
        if (watcher != null) {
            DestroyImmediate(watcher);
        }

        Watch2PlayersBehaviour watcher2;

        watcher2 = Camera.main.transform.parent.GetComponent<Watch2PlayersBehaviour>();
        if (watcher2 != null) {
            DestroyImmediate(watcher2);
        }

        // Single-player mode follows one player. Any other mode follows both.
        if (Game.playerType == GamePlayerType.P1) {
            Camera.main.transform.parent.gameObject.AddComponent<WatchPlayerBehaviour>();
        } else {
            Camera.main.transform.parent.gameObject.AddComponent<Watch2PlayersBehaviour>();
        }
    }

    /// <summary>
    /// Does nothing while pausing is turned off or a message box is open. Otherwise it sets each
    /// pause option's callback, freezes the monsters, opens the pause panel, stops the wave checks
    /// and disables Update. Every resume path undoes those last steps in reverse.
    /// </summary>
    public void pause() {
        if(!isCanPause){
            return ;
        }
        if (MessagePanel.instance != null) {
            return;
        }

        // Continue resumes the monsters, Update and the wave checks.
        PausePanel.option1Button = delegate() {
            activeAllMonsters(true);
            enabled = true;
            InvokeRepeating("checkBornMonster", 2.0F, 1F);
        };
        // Shop: before it opens, every item equipped for each player's career is unequipped and
        // GhostAction is removed. When the shop closes, the face gear and HUD are refreshed and
        // play resumes.
        PausePanel.option2Button = delegate {
            ShopPanel.onClose = delegate {
                HpPanel.instance.updatePlayersSelectedCount();
                if (Game.playerObject != null) {
                    Bag.equipFace(Game.playerObject.GetComponent<PlayerControl>());
                }
                if (Game.player2Object != null) {
                    Bag.equipFace(Game.player2Object.GetComponent<PlayerControl>());
                }
                HpPanel.instance.updateGold();
                HpPanel.instance.initGoods();
                activeAllMonsters(true);
                enabled = true;
                InvokeRepeating("checkBornMonster", 2.0F, 1F);
            };
            if (Game.playerObject != null) {
                Equip[] equips = Bag.findEquipEquipedByCareer(Game.player.getVocation());
                for (int i = 0; i < equips.Length; i++) {
                    Bag.unequip(equips[i], Game.playerObject.GetComponent<PlayerControl>());
                }
                if (Game.playerObject.GetComponent<GhostAction>() != null) {
                    DestroyImmediate(Game.playerObject.GetComponent<GhostAction>());
                }
            }
            if (Game.player2Object != null) {
                Equip[] equips = Bag.findEquipEquipedByCareer(Game.player2.getVocation());
                for (int i = 0; i < equips.Length; i++) {
                    Bag.unequip(equips[i], Game.player2Object.GetComponent<PlayerControl>());
                }
                if (Game.player2Object.GetComponent<GhostAction>() != null) {
                    DestroyImmediate(Game.player2Object.GetComponent<GhostAction>());
                }
            }

            ShopPanel.directModel = true;
            UIContainer.getInstance().activePanel("ShopPanel", true, false, true, false, false, false);
        };
        // Leave goes to MainScene in Endless mode and to SelectCopyScene otherwise.
        PausePanel.option3Button = delegate() {
            if (Game.gameMode == GameModeType.Endless) {
                Application.LoadLevel("MainScene");
            } else {
                Application.LoadLevel("SelectCopyScene");
            }
        };
        PausePanel.option4Button = delegate() {
            Application.LoadLevel("LoginScene");
        };
        // Settings resume play when the settings panel closes.
        PausePanel.option5Button = delegate() {
            SettingPanel.closeDelegate = delegate() {
                activeAllMonsters(true);
                enabled = true;
                InvokeRepeating("checkBornMonster", 2.0F, 1F);
            };
            UIContainer.getInstance().activePanel("SettingPanel", true, true, true, false, false, false);
        };
        // Quit asks for confirmation. Confirming quits the application, and cancelling restores
        // time and resumes play.
        PausePanel.option6Button = delegate() {
            MessagePanel.title = "是否确认退出游戏?";
            MessagePanel.reset();
            MessagePanel.delegateConfirmButtonClick = delegate() {
                Application.Quit();
            };
            MessagePanel.delegateCancelButtonClick = delegate() {
                Time.timeScale = 1.15f;
                activeAllMonsters(true);
                enabled = true;
                InvokeRepeating("checkBornMonster", 2.0F, 1F);
            };
            // timeScale is set to 0 while the quit prompt shows. The cancel path restores the 1.15
            // that prepare sets.
            Time.timeScale = 0f;
            UIContainer.getInstance().activePanel("MessagePanel", true, true, true, false, false, false);
        };

        // The monsters are frozen before the panel opens. Disabling the component stops Update, so
        // the pause key is not read again while paused.
        activeAllMonsters(false);
        UIContainer.getInstance().activePanel("PausePanel", true);
        CancelInvoke("checkBornMonster");
        enabled = false;
    }

    /// <summary>
    /// Each frame this handles join requests, paid revives in two-player mode, the pause key and
    /// the low-HP warning.
    /// </summary>
    private void Update() {
        if (can_join_in_game) {
            // In non-Endless single-player mode with no player 2, pressing confirm on device 1
            // starts player 2's selection.
            if (!waittingFor2P && Game.playerType == GamePlayerType.P1 && Game.gameMode != GameModeType.Endless && Game.player2Object == null && SdkUtil.getkeyData(1,24,false,true) == 100) {
                waittingFor2P = true;

                StartCoroutine(actionSelect2P());
            }
            // When player 1 is gone, pressing confirm on device 0, or releasing joystick button 0,
            // starts player 1's reselection.
            if (!waittingFor2P && Game.playerType == GamePlayerType.P1 && Game.gameMode != GameModeType.Endless && Game.playerObject == null) {

                if (SdkUtil.getkeyData(0,24,false,true)==100) {
                    waittingFor2P = true;

                    StartCoroutine(actionSelect1P());
                }else if(Game.useStandardJoy && Input.GetKeyUp(KeyCode.JoystickButton0)) {
                    waittingFor2P = true;

                    StartCoroutine(actionSelect1P());
                }



            }
        }
        if (Game.playerType == GamePlayerType.P2) {
            // A revive costs 30 gold, as on the countdown path.
            if (Bag.gold >= 30) {
                //键盘绑定复活功能
                if (Game.playerObject != null && Game.playerObject.GetComponent<BaseControl>().hp <= 0 && SdkUtil.getkeyData(0, 24, false, true) == 100) {
                    // Same price and save as the countdown revive. Player 1's HUD panel comes
                    // back, its join prompt hides and the camera watcher is updated.
                    Bag.gold -= 30;
                    Config.saveFile();
                    HpPanel.instance.updateGold();
                    Game.playerObject.GetComponent<PlayerControl>().revivie();

                    Game.reviveTimes++;
                    HpPanel.instance.transform.Find("Panel").gameObject.SetActive(true);
                    HpPanel.instance.transform.Find("Join/1").gameObject.SetActive(false);
                    processCamera();
                }
                // Device 1's confirm revives player 2 in the same way, restoring Panel2 and hiding
                // Join/2.
                if (Game.player2Object != null && Game.player2Object.GetComponent<BaseControl>().hp <= 0 && SdkUtil.getkeyData(1, 24, false, true) == 100) {
                    Bag.gold -= 30;
                    Config.saveFile();
                    HpPanel.instance.updateGold();
                    Game.player2Object.GetComponent<PlayerControl>().revivie();

                    Game.reviveTimes++;
                    HpPanel.instance.transform.Find("Panel2").gameObject.SetActive(true);
                    HpPanel.instance.transform.Find("Join/2").gameObject.SetActive(false);
                    processCamera();
                }
            }
        }

        // The pause keys are ignored while a pause panel is already open.
        if (PausePanel.instance == null) {
            if (Game.isQuitKeyUp(true) || Game.isHomeKeyDown()) {
                pause();
            }
        }

        bool need_set_screen = false;

        if (Game.playerObject != null && Game.playerObject.GetComponent<PlayerControl>().hp > 0) {
            PlayerControl ctl = Game.playerObject.GetComponent<PlayerControl>();
            // Low HP is a tenth of maximum HP or less, as long as the player is still alive. With
            // maxhp 500, an hp from 1 to 50 sets the flag. The overlay is prepared on every frame
            // this holds.
            if (ctl.hp <= ctl.maxhp / 10f) {
                need_set_screen = true;
            }
        }
        if (Game.player2Object != null && Game.player2Object.GetComponent<PlayerControl>().hp > 0) {
            PlayerControl ctl = Game.player2Object.GetComponent<PlayerControl>();
            if (ctl.hp <= ctl.maxhp / 10f) {
                need_set_screen = true;
            }
        }

        if (need_set_screen) {
            ScreenOverlayAction.prepare();
        }

    }

    void OnGUI() {
    }

    /// <summary>
    /// The monster's id is removed from its batch. Remove returns false for an id that is not
    /// registered, so such a death gives no drop.
    /// </summary>
    public void onMonsterDead(MonsterControl cntl) {
        ZoneMonsterBatchInfo batch = findBatchInfo(cntl.batchIdx);

        if (batch != null && batch.monsterIds.Remove(cntl.monsterid)) {
            // An empty batch whose entry has no monster still to spawn is removed from the list,
            // so that checkBornMonster can see "no live batches" and end the stage.
            if (batch.monsterIds.Count == 0 && cntl.raw.count == 0) {
                batchMonsters.Remove(batch);
            }

            // Rolls a drop with id 101 at the dead monster's position.
            createDrop(101, cntl.transform.localPosition);
        }
    }

    /// <summary>
    /// Searches the children of the _Monster object for the id. It returns null when no monster
    /// matches.
    /// </summary>
    public MonsterControl findMonster(int id) {
        MonsterControl[] monsters = GameObject.Find("_Monster").GetComponentsInChildren<MonsterControl>();

        return System.Array.Find<MonsterControl>(monsters, delegate(MonsterControl obj) {
            return obj.monsterid == id;
        });
    }

    /// <summary>
    /// Calls the callback at once, without loading anything.
    /// </summary>
    public static void preload(TollgateConfigTollgateStage tollgateStage, onResourceGroupLoadFinish cb) {
        cb();
    }

    /// <summary>
    /// Stores the tollgate and stage in statics and clears the pass and join flags. With
    /// need_create it loads the stage model, names it Stage and adds a Zone. Otherwise it reuses
    /// the existing Stage object, and if none is found it repeats the call with need_create true.
    /// </summary>
    public static void prepare(TollgateConfigTollgate tol, TollgateConfigTollgateStage tollgateStage, bool need_create = true) {
        tollgate = tol;
        stage = tollgateStage;

        Game.pass = false;
        waittingFor2P = false;

        SceneMap scene;
        scene = SceneMapConfig.findById(tollgateStage.id.ToString());
        if (need_create) {
            ResourceHelper.Instantiate("stages/" + scene.model, "stages/" + scene.model, delegate(string objname, Object res) {
                GameObject obj = Instantiate(res) as GameObject;
                obj.name = "Stage";
                obj.transform.localScale = (res as GameObject).transform.localScale;
                obj.transform.localPosition = Vector3.zero;

                // AddComponent runs Awake at once, which sets instance. Start runs later, so scene
                // is assigned before Start reads it.
                obj.AddComponent<Zone>().scene = scene;
            });
        } else {
            GameObject obj = GameObject.Find("Stage");
            if (obj == null) {
                prepare(tol, stage, true);
                return;
            }
            obj.AddComponent<Zone>().scene = scene;
        }

        // NPCs are placed from the scene data. Type 3 NPCs start with scale zero and a disabled
        // control, and checkBornMonster reveals them when the stage is cleared.
        if (scene.npc != null) {
            foreach (SceneMapNpc npc in scene.npc) {
                NpcConfig.createNpc(npc.id, delegate(string name, Object obj) {
                    GameObject go;

                    go = obj as GameObject;
                    go.transform.localPosition = new Vector3(npc.x, npc.y, npc.z);
                    go.transform.localEulerAngles = new Vector3(npc.eular_x, npc.eular_y, npc.eular_z);
                    go.AddComponent<NpcControl>().npc_template = NpcConfig.findById(npc.id);

                    if (go.GetComponent<NpcControl>().npc_template.npc_type == 3) { // 跳转NPC
                        go.transform.localScale = Vector3.zero;
                        go.GetComponent<NpcControl>().enabled = false;
                    }
                });
            }
        }

        Scene.generateTile(tollgateStage.id.ToString());

        // Player 1 spawns at the scene entry point. The camera is set up here only in
        // single-player mode, because in P2 mode player 2's callback does it.
        ResourceHelper.Instantiate(Game.getPrefabFromCareer(Game.player.getVocation()), Game.getPrefabFromCareer(Game.player.getVocation()), delegate(string objname, Object res) {
            GameObject player = Instantiate(res) as GameObject;
            player.name = "Player";
            player.transform.localScale = Vector3.one;
            player.transform.localPosition = new Vector3(scene.entry_x, scene.entry_y, scene.entry_z);
            player.transform.localEulerAngles = Vector3.zero;
            player.transform.Find("body").localEulerAngles = new Vector3(0, 90, 0);
            PlayerControl p1 = player.AddComponent<PlayerControl>();
            p1.playerType = GamePlayerType.P1;
            Game.playerObject = player;
            if (Game.playerType == GamePlayerType.P1) {
                processCamera();
            }

            player.SetActive(true);

            WatchPlayerBehaviour.instance.enabled = true;

            Bag.equipFace(p1);

            ResourceHelper.Instantiate("effect/jiaodiguangquan", "effect/jiaodiguangquan", delegate(string name, Object jt_res) {
                GameObject jt_effect = Instantiate(jt_res) as GameObject;
                jt_effect.transform.parent = player.transform;
                jt_effect.transform.localScale = ((GameObject)jt_res).transform.localScale;
                jt_effect.transform.localPosition = new Vector3(0, 0, 0);
                jt_effect.transform.localEulerAngles = ((GameObject)jt_res).transform.localEulerAngles;
                jt_effect.renderer.material.SetColor("_TintColor", Color.red);
            });
            ResourceHelper.Instantiate("effect/chuansongjinru", "effect/chuansongjinru", delegate(string name, Object obj_res) {
                GameObject build = Instantiate(obj_res) as GameObject;
                build.transform.parent = player.transform;
                build.transform.localScale = Vector3.one;
                build.transform.localEulerAngles = Vector3.zero;
                build.transform.localPosition = Vector3.zero;
            });

            // The wave checks start after 2 seconds and then run every second. This relies on
            // instance having been set by the new Zone's Awake before this callback runs.
            instance.InvokeRepeating("checkBornMonster", 2.0F, 1F);
        });
        // In P2 mode player 2 spawns one unit further along Z than the entry point, with a blue
        // ring effect.
        if (Game.playerType == GamePlayerType.P2) {
            ResourceHelper.Instantiate(Game.getPrefabFromCareer(Game.player2.getVocation()), Game.getPrefabFromCareer(Game.player2.getVocation()), delegate(string objname, Object res) {
                GameObject player = Instantiate(res) as GameObject;
                player.name = "Player2";
                player.transform.localScale = Vector3.one;
                player.transform.localPosition = new Vector3(scene.entry_x, scene.entry_y, scene.entry_z + 1);
                player.transform.localEulerAngles = Vector3.zero;
                player.transform.Find("body").localEulerAngles = new Vector3(0, 90, 0);
                PlayerControl p2 = player.AddComponent<PlayerControl>();
                p2.playerType = GamePlayerType.P2;
                Game.player2Object = player;
            
                player.SetActive(true);
                processCamera();
                            
                Bag.equipFace(p2);

                ResourceHelper.Instantiate("effect/jiaodiguangquan", "effect/jiaodiguangquan", delegate(string name, Object jt_res) {
                    GameObject jt_effect = Instantiate(jt_res) as GameObject;
                    jt_effect.transform.parent = player.transform;
                    jt_effect.transform.localScale = ((GameObject)jt_res).transform.localScale;
                    jt_effect.transform.localPosition = new Vector3(0, 0, 0);
                    jt_effect.transform.localEulerAngles = ((GameObject)jt_res).transform.localEulerAngles;
                    jt_effect.renderer.material.SetColor("_TintColor", Color.blue);
                });
                ResourceHelper.Instantiate("effect/chuansongjinru", "effect/chuansongjinru", delegate(string name, Object obj_res) {
                    GameObject build = Instantiate(obj_res) as GameObject;
                    build.transform.parent = player.transform;
                    build.transform.localScale = Vector3.one;
                    build.transform.localEulerAngles = Vector3.zero;
                    build.transform.localPosition = Vector3.zero;
                });
            });
        }

        // Game time runs 1.15 times faster than real time. The quit prompt's cancel path restores
        // this value.
        Time.timeScale=1.15f;
        isCanPause = true;
    }

    /// <summary>
    /// Each monster's fsm is paused before its control is disabled and resumed after it is enabled
    /// again. Objects tagged Monster without a MonsterControl are skipped.
    /// </summary>
    public void activeAllMonsters(bool act) {
        GameObject[] monsters = GameObject.FindGameObjectsWithTag("Monster");
        for (int i = 0; i < monsters.Length; i++) {
            MonsterControl cntl = monsters[i].GetComponent<MonsterControl>();
            if (cntl != null) {
                if (!act && cntl.fsm != null) {
                    cntl.fsm.pause();
                }
                cntl.enabled = act;
                if (act && cntl.fsm != null) {
                    cntl.fsm.resume();
                }
            }
        }
    }

    public void createDrop(int id, Vector3 pos) {
        // Random.Range with integers excludes the maximum, so each roll is 0 to 99. Overall a kill
        // drops gold 28% of the time (only while gold is 100 or less), MP 9.6% and HP 2.4%, from
        // 0.4 × 0.7, 0.4 × 0.3 × 0.8 and 0.4 × 0.3 × 0.2.
        if (Random.Range(0, 100) < 60) { // 60%机率不掉
            return;
        }

        int type = 0; // 掉落物类型，0为HP，1为MP，2为金币

        // A gold roll that is blocked by the gold limit drops nothing instead of falling through
        // to MP or HP.
        if (Random.Range(0, 100) < 70) {
            if (gold <= 100) {
                type = 2;
            } else {
                return;
            }
        } else if (Random.Range(0, 100) < 80) {
            type = 1;
        } else {
            type = 0;
        }

        ResourceHelper.Instantiate("drop/drop", "drop/drop", delegate(string name, Object res) {
            GameObject drop_obj = Instantiate(res) as GameObject;
            drop_obj.transform.parent = GameObject.Find("Drop").transform;
            // The drop is named from its id, so id 101 gives Drop101. It is placed under the Drop
            // object at the monster's X and Z, on the ground at Y 0.
            drop_obj.transform.name = "Drop" + id;
            drop_obj.transform.position = new Vector3(pos.x, 0, pos.z);
            drop_obj.transform.localScale = Vector3.one;
            drop_obj.transform.localEulerAngles = Vector3.zero;

            // type indexes this array directly: 0 is hp, 1 is mp and 2 is gold.
            string[] res_names = new string[] { "drop/hp", "drop/mp", "drop/gold" };
            ResourceHelper.Instantiate(res_names[type], res_names[type], delegate(string drop_name, Object drop_res) {
                GameObject body = Instantiate(drop_res) as GameObject;
                body.transform.parent = drop_obj.transform.Find("body");
                body.transform.localPosition = Vector3.zero;
                body.transform.localScale = Vector3.one;
                body.transform.localEulerAngles = Vector3.zero;

                // DropControl is added only after the visual body has loaded. Gold adds 1, HP adds
                // 100 to 299 and MP adds 20 to 49, since the maximum is excluded.
                DropControl drop = drop_obj.AddComponent<DropControl>();
                if (type == 2) {
                    drop.gold_added = 1;
                } else if (type == 0) {
                    drop.hp_added = Random.Range(100, 300);
                } else {
                    drop.mp_added = Random.Range(20, 50);
                }
            });
        });
    }

    /// <summary>
    /// Tears down a stage. It destroys the NPC root and both players, then either the whole Stage
    /// or only its Zone component. It then drops the zone resource group, marks the HUD as not
    /// inited, disables the camera watcher and hides CopyGoPanel.
    /// </summary>
    public static void unprepare(bool need_destroy = true) {
        DestroyImmediate(GameObject.Find("_Npc"));
        if (GameObject.Find("Player") != null) {
            DestroyImmediate(GameObject.Find("Player"));
        }
        if (GameObject.Find("Player2") != null) {
            DestroyImmediate(GameObject.Find("Player2"));
        }
        if (need_destroy) {
            DestroyImmediate(GameObject.Find("Stage"));
        } else {
            // Keeping the Stage model lets prepare with need_create false attach a new Zone to it.
            DestroyImmediate(GameObject.Find("Stage").GetComponent<Zone>());
        }

        ResourceGroupManager.getInstance().removeGroup("zone");

        HpPanel.instance.inited = false;
        WatchPlayerBehaviour.instance.enabled = false;

        UIContainer.getInstance().activePanel("CopyGoPanel", false, false, true, false, false, false);
    }
}
