/*
 * Base class for monster states. It carries the owning machine and disables itself in Start until
 * change enables it.
 */
using UnityEngine;

public class MonsterFSMState : FSMState {
    public MonsterFSM this_fsm;

    private void Start() {
        this.enabled = false;
    }

    private void Update() {

    }
}
