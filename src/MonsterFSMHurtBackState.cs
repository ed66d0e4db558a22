/*
 * Plays the hurt reaction and slides the monster by offset_x over duration_ticket seconds wherever
 * InputPad allows. When the hurt animation ends, it goes to Dead if hp is gone. Otherwise it goes
 * to Walk toward a living target, or to Stand if there is none.
 */
using UnityEngine;

public class MonsterFSMHurtBackState : MonsterFSMState {
    public static string STATE_NAME = "HurtBack";
	
	public float duration_ticket = 0;
	public float offset_x = 0;
	
	protected float det_time = 0;
	protected float speed_x = 0;

	public override void enter (FSM fsm)
	{
		speed_x = 0;
		det_time = 0;
		if (duration_ticket > 0) {
			// For example, an offset of 1.5 over 0.3 s gives 5 units per second. Without a
			// positive duration the speed stays 0 and the monster does not slide.
			speed_x = offset_x / duration_ticket;
		}
		this_fsm.cntl.playHurt ();
	}
	
	public override void update (FSM fsm)
	{
		det_time += Time.deltaTime;
		
		if (det_time < duration_ticket) {
			Vector3 target = this_fsm.cntl.transform.position;
			target.x += speed_x * Time.deltaTime;
            if (InputPad.canMoveTo(target)) {
			    this_fsm.cntl.transform.position = target;
            }
		}
		
		if (!this_fsm.cntl.isPlayHurt ()) {
			if (this_fsm.cntl.hp <= 0) {
				this_fsm.cntl.anim.Play ("die");
				fsm.change (MonsterFSMDeadState.STATE_NAME);
			} else {

                BaseControl target_cntl = Game.findTarget(this_fsm.cntl.transform.localPosition);
				if (target_cntl != null && target_cntl.hp > 0) {
                    (this_fsm.findState(MonsterFSMWalkState.STATE_NAME) as MonsterFSMWalkState).target = target_cntl.transform;
					this_fsm.change (MonsterFSMWalkState.STATE_NAME);
				}
				else {
					fsm.change (MonsterFSMStandState.STATE_NAME);
				}
			}
		}
	}
	
	public override void exit (FSM fsm)
	{
		// Stops all animation when leaving, before the next state plays its own clip.
		this_fsm.cntl.anim.Stop ();
	}
}
