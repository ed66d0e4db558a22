/*
 * Bridges an EasyJoystick stick and four skill buttons to the game. The stick's axis is published
 * in two static fields that go back to zero when movement ends. On Start the buttons get skill
 * icons chosen by vocation, and on each frame a button is greyed out while the player lacks the
 * mana its skill needs. The stick handlers are subscribed in Start and removed in OnDestroy, and
 * Awake stores the latest instance in a static field.
 */
using UnityEngine;
using System;

public class EasyJoyStickController : MonoBehaviour {
    /// <summary>
    /// Latest stick axis, shared statically and reset to zero when the stick is released.
    /// </summary>
    public static float joyPositionX;
    public static float joyPositionY;

    public static EasyJoyStickController instance;
    // Use this for initialization
    void Start() {
        EasyJoystick.On_JoystickMove += OnJoystickMove;
        EasyJoystick.On_JoystickMoveEnd += OnJoystickMoveEnd;
        initIcons();
    }

    void OnDestroy() {
        EasyJoystick.On_JoystickMove -= OnJoystickMove;
        EasyJoystick.On_JoystickMoveEnd -= OnJoystickMoveEnd;
    }

    void Awake() {
        instance = this;
    }

    // Update is called once per frame
    void Update() {
        if (Game.playerObject == null) {
            return;
        }
        // These keys match both the child names under Pad and the keys InputPad.getSkillId maps to
        // skill slots.
        string[] keys = new String[]{
            "A","B","C","D"
        };
        for (int i = 0; i < keys.Length; i++) {
            String skill = Game.playerObject.GetComponent<InputPad>().getSkillId(keys[i]);
            // Level-1 config of that button's skill. The mana check uses the first step's cost:
            // the continuous chain's when it has one, otherwise the hurt-trigger chain's.
            Schemas.SkillConfigSkillsLvConfig skillConfig = SkillDataConfig.getInstance().findBySkillId(skill, 1);
            Transform trans = this.transform.Find("Pad/" + keys[i]);
            EasyButton button = trans.GetComponent<EasyButton>();
            if (skillConfig.continuousSkill == null) {
                if (skillConfig.hurtTriggerSkill != null) {
                    if (Game.playerObject.GetComponent<PlayerControl>().mp < skillConfig.hurtTriggerSkill[0].mp) {
                        button.buttonNormalColor = Color.gray;
                    } else {
                        button.buttonNormalColor = Color.white;
                    }
                }
            } else {
                if (Game.playerObject.GetComponent<PlayerControl>().mp < skillConfig.continuousSkill[0].mp) {
                    button.buttonNormalColor = Color.gray;
                } else {
                    button.buttonNormalColor = Color.white;
                }
            }
        }
    }

    void initIcons() {
        string[] catIcons = new String[]{
                "1000101","1000102","1000103","1000104"
            };
        string[] ratIcons = new String[]{
                "1000206","1000208","1000201","1000204"
            };
        String[] keys = new String[]{
            "A","B","C","D"
        };
        // Vocation 1 uses the first icon set and every other vocation uses the second. Icons are
        // taken by index, so each array needs four entries in A to D order.
        if (Game.player.getVocation() == 1) {
            for (int i = 0; i < keys.Length; i++) {
                Transform trans = this.transform.Find("Pad/" + keys[i]);
                EasyButton button = trans.GetComponent<EasyButton>();
                button.NormalTexture = Resources.Load("ui/skill_icon/" + catIcons[i]) as Texture2D;
            }
        } else {
            for (int i = 0; i < keys.Length; i++) {
                Transform trans = this.transform.Find("Pad/" + keys[i]);
                EasyButton button = trans.GetComponent<EasyButton>();
                button.NormalTexture = Resources.Load("ui/skill_icon/" + ratIcons[i]) as Texture2D;
            }
        }
    }

    void OnJoystickMoveEnd(MovingJoystick move) {
        joyPositionX = 0;
        joyPositionY = 0;
    }
    void OnJoystickMove(MovingJoystick move) {
        joyPositionX = move.joystickAxis.x;
        joyPositionY = move.joystickAxis.y;
    }
}
