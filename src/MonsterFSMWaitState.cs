/*
 * Plays the ready clip and polls every 0.5 seconds while the player is alive. It waits until the
 * player's x/z position falls inside a rectangle centred on the monster, sized by the
 * appear_battle_trigger ranges. It then switches to Walk with AI, or to Stand without.
 */
using UnityEngine;
using System.Collections;

public class MonsterFSMWaitState : MonsterFSMState {
	public static string STATE_NAME = "Wait";

	public bool enum_action = true;

	public override void enter (FSM fsm)
	{
		this_fsm.cntl.anim.Play ("ready");
		
		StartCoroutine (action());
	}
	
	public override void update (FSM fsm)
	{
		
	}
	
	public override void exit (FSM fsm)
	{
		// Clearing the loop flag as well as stopping coroutines ends the poll when the state is
		// left.
		enum_action = false;
		StopAllCoroutines ();
	}
	
	IEnumerator action ()
	{
		MonsterFSM fsm = this_fsm;
		enum_action = true;
		BaseControl cntl = Game.playerObject.GetComponent<BaseControl> ();
		while (enum_action) {
			
			if (cntl.hp > 0) {
				// For example, a monster at x 10, z 2 with ranges 6 and 4 gives x 7..13 and z
				// 0..4.
				Rect rt = new Rect(fsm.cntl.transform.position.x - fsm.cntl.raw.raw.appear_battle_trigger_in_range_x / 2.0f, fsm.cntl.transform.position.z - fsm.cntl.raw.raw.appear_battle_trigger_in_range_z / 2.0f, fsm.cntl.raw.raw.appear_battle_trigger_in_range_x, fsm.cntl.raw.raw.appear_battle_trigger_in_range_z);
				
				if (rt.Contains (new Vector2 (Game.playerObject.transform.position.x, Game.playerObject.transform.position.z))) {
                    if (fsm.hasAi) {
					    fsm.change(MonsterFSMWalkState.STATE_NAME);
                    }
                    else {
                        fsm.change(MonsterFSMStandState.STATE_NAME);
                    }
					yield break;
				}
				
			}
			yield return new WaitForSeconds (0.5f);
		}
	}
}
