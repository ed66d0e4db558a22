/*
 * On entry it enables a two-second screen overlay action on CameraObject, adding the component if
 * it is absent. After one second of updates it starts the monster's die coroutine and stops the
 * machine.
 */
using UnityEngine;


public class MonsterFSMDeadState : MonsterFSMState
{
    public static string STATE_NAME = "Dead";

	protected float det_time = 0;

	public override void enter (FSM fsm)
	{
		ScreenOverlaySyAction ac = GameObject.Find ("CameraObject").GetComponent<ScreenOverlaySyAction>();
		if (ac == null) {
			ac = GameObject.Find ("CameraObject").AddComponent<ScreenOverlaySyAction>();
		}
		ac.duration = 2;
		ac.enable ();
	}
	
	public override void update (FSM fsm)
	{
		det_time += Time.deltaTime;
		if (det_time >= 1.0f) {
			this_fsm.cntl.StartCoroutine(this_fsm.cntl.actionDie(false));
			fsm.stop();
		}
	}
	
	public override void exit (FSM fsm)
	{
		
	}
}
