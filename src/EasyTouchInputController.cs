/*
 * Turns a touch-button press into a player action based on the button object's own name. A to D
 * cast that key's skill through InputPad, and R2 calls actionBaoqi. A player with no hp left does
 * nothing.
 */
using UnityEngine;

public class EasyTouchInputController : MonoBehaviour {
    private InputPad pad;
    // Use this for initialization
    void Start() {
    }

    void OnDestroy() {

    }
    // Update is called once per frame
    void Update() {
    }

    void OnDown() {
        // The player's InputPad is looked up on the first press and then cached.
        if (pad == null) {
            pad = Game.playerObject.GetComponent<InputPad>();
        }
        if (Game.playerObject.GetComponent<PlayerControl>().hp <= 0) {
            return;
        }
        string key = transform.name;
        if (key == "A") {
            pad.actionAttack(pad.getSkillId(key), key);
        } else if (key == "B") {
            pad.actionAttack(pad.getSkillId(key), key);
        } else if (key == "C") {
            pad.actionAttack(pad.getSkillId(key), key);
        } else if (key == "D") {
            pad.actionAttack(pad.getSkillId(key), key);
        } else if (key == "R2") {
            pad.actionBaoqi();
        }
    }
    void OnPressed() {
        Debug.Log("OnPressed:" + transform.name);
    }
    void OnUp() {

    }
}
