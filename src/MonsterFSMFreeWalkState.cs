/*
 * Wanders the monster in a random x/z direction that changes every 1.5 seconds, facing along x and
 * moving only to points InputPad accepts. After each pick there is a 25% chance to stop wandering.
 * It then walks toward a living target from Game.findTarget, or stands if none is found.
 */
using System;
using System.Collections;
using UnityEngine;
using Schemas;
using System.Collections.Generic;

public class MonsterFSMFreeWalkState : MonsterFSMState
{
    public static string STATE_NAME = "FreeWalk";

	public long cur_ticket = 0;
    public Vector3 dir = Vector3.zero;

    public override void enter (FSM fsm)
    {
	   
	   if (this_fsm.cntl.hp <= 0) {
			return;
		}
		
		this_fsm.cntl.anim.Play ("move");
		
		StartCoroutine (action());
    }
    
    public override void update (FSM fsm)
    {
        // Moves at 2.5 times dir per second, and each component of dir lies in -1.5..1.5, so speed
        // varies with each pick; y is forced to 0.
        Vector3 next = this_fsm.cntl.transform.position + dir * Time.deltaTime * 2.5f;
        next.y = 0;
        if (!InputPad.canMoveTo(next)) {
            return;
        }
        this_fsm.cntl.transform.position = next;

        if (dir.x < 0) {
            this_fsm.cntl.changeOriToLeft();
        }
        else if (dir.x > 0) {
            this_fsm.cntl.changeOriToRight();
        }
    }
    
    public override void exit (FSM fsm)
    {
        // Stops the action coroutine so it cannot change state after this state is left.
        StopAllCoroutines();
    }

    private IEnumerator action() {
        MonsterFSM fsm = this_fsm;
        while (fsm.cntl.hp > 0) {
            dir = new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), 0, UnityEngine.Random.Range(-1.5f, 1.5f));
            yield return new WaitForSeconds(1.5f);

            // A roll of 0..24 ends the loop, so wandering takes an expected four picks of 1.5 s
            // each.
            if (UnityEngine.Random.Range(0, 100) < 25) {
                break;
            }
        }

        BaseControl cntl = Game.findTarget(fsm.cntl.transform.localPosition);
        if (cntl != null && cntl.hp > 0) {
            (fsm.findState(MonsterFSMWalkState.STATE_NAME) as MonsterFSMWalkState).target = cntl.transform;
            fsm.change(MonsterFSMWalkState.STATE_NAME);
        }
        else {
            fsm.change(MonsterFSMStandState.STATE_NAME);
        }
    }
}
