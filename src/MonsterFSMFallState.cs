/*
 * Plays the fall clip if the animation has one. After one second it switches to Dead when hp is
 * zero or below, and otherwise back to Stand.
 */
using UnityEngine;

public class MonsterFSMFallState : MonsterFSMState {
	public static string STATE_NAME = "Fall";

	protected float det_time = 0;

	public override void enter (FSM fsm)
	{
	  // The timer is reset here so every entry waits a full second.
	  det_time = 0;
	  if (this_fsm.cntl.anim.GetClip("fall") != null) {
		this_fsm.cntl.anim.Play("fall");
		} 
	}
	
	public override void update (FSM fsm)
	{
		det_time += Time.deltaTime;
		if (det_time >= 1.0f) {
            if (this_fsm.cntl.hp <= 0) {
                this_fsm.change(MonsterFSMDeadState.STATE_NAME);
            }
            else {
                this_fsm.change(MonsterFSMStandState.STATE_NAME);
            }
			
		}
	}
	
	public override void exit (FSM fsm)
	{
		
	}
}
