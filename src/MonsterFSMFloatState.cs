/*
 * Moves the monster along a projectile arc that starts where it entered this state, clamped
 * horizontally to the watched region. It hands over to the Fall state once the height reaches the
 * ground. pause_end_ticket lets another caller freeze the arc until a given time.
 */
using UnityEngine;

public class MonsterFSMFloatState : MonsterFSMState {
	public static string STATE_NAME = "Punch";

	public float float_speed = 0f;

	public float float_angle = 0f;
	
	public float float_g = 0f;

	protected Vector3 g = Vector3.zero;
	protected Vector3 speed = Vector3.zero;
	protected Vector3 orgin_position = Vector3.zero;
	protected Vector3 old_position = Vector3.zero;
	
	protected bool finished = false;
	
	private float last_t = 0;
	private float cur_t = 0;
	
	public float pause_end_ticket = 0;
	
	public override void enter (FSM fsm)
	{
		pause_end_ticket = 0;

		// Builds the launch velocity from float_speed and float_angle in degrees; for example,
		// speed 10 at 30° gives about (8.66, 5, 0).
		speed = new Vector3 (float_speed * Mathf.Cos (Mathf.PI / 180f * float_angle), float_speed * Mathf.Sin (Mathf.PI / 180f * float_angle), 0);
		g.y = float_g;
		
		this_fsm.cntl.anim.clip = this_fsm.cntl.anim.GetClip ("float");
		if (this_fsm.cntl.anim.clip != null) {
			this_fsm.cntl.anim.Play ("float");
		}
		
		this.cur_t = this.last_t = 0;
		this.orgin_position = this_fsm.cntl.transform.position;
		this.old_position = this.orgin_position;
	}
	
	public override void update (FSM fsm)
	{
		if (Time.time < pause_end_ticket) {
			return;
		}
		
		// Local time advances at hitSpeed times real time, and the next line scales gravity by
		// hitSpeed again.
		cur_t += Time.deltaTime * this_fsm.cntl.hitSpeed;
		float t = cur_t;
		Vector3 det = speed * t - 0.5f * g * this_fsm.cntl.hitSpeed * t * t;
		
		Vector3 target = orgin_position + det;

		if (target.x <= WatchPlayerBehaviour.getLeftRegionX ()) {
			target.x = WatchPlayerBehaviour.getLeftRegionX();
		} else if (target.x >= WatchPlayerBehaviour.getRightRegionX ()) {
			target.x = WatchPlayerBehaviour.getRightRegionX();
		}

		// On landing, y is snapped to 0 before entering Fall.
		if (target.y <= 0) {
			target.y = 0;
			this_fsm.cntl.transform.position = target;
			this_fsm.change (MonsterFSMFallState.STATE_NAME);
		} else {
			this_fsm.cntl.transform.position = target;
		}
	}
	
	public override void exit (FSM fsm)
	{
		pause_end_ticket = 0;
	}
}
