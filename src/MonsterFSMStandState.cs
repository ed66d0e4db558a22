/*
 * Idle state that plays the ready clip. When the machine has AI, it checks every 0.8 seconds for a
 * living target and switches to FreeWalk or Walk. On entry it records in Zone.last_visible_ticket
 * whether the monster is inside the visible x range. If two seconds pass without that and
 * CopyGoPanel is not active, it opens the panel, with isToLeft telling which side the monster is
 * off-screen.
 */
using System;
using System.Collections;
using UnityEngine;
using Schemas;
using System.Collections.Generic;

public class MonsterFSMStandState : MonsterFSMState {
	public static string STATE_NAME = "Stand";

    /// <summary>
    /// Overrides the base Start so this state begins enabled rather than disabled.
    /// </summary>
    private void Start() {
        this.enabled = true;
    }

	public override void enter (FSM fsm)
	{
        if (this_fsm.cntl.hp <= 0) {
           return;
		} 
		
		this_fsm.cntl.anim.Play ("ready");

        if (this_fsm.hasAi) {
            StartCoroutine(action());
        }
		
		float left = 0;
		float right = 0;
		WatchPlayerBehaviour.getVisibleRect(out left, out right);
		// The ticket lives on Zone, so any monster entering Stand while in view refreshes it and
		// delays the panel.
		if (this_fsm.cntl.transform.position.x >= left && this_fsm.cntl.transform.position.x <= right) {
			Zone.last_visible_ticket = Time.time;
		}
		
		if ( Time.time - Zone.last_visible_ticket >= 2f && !UIContainer.getInstance().isPanelActive("CopyGoPanel")) {
			if (this_fsm.cntl.transform.position.x < left) {

				CopyGoPanel.isToLeft = true;
				if (!UIContainer.getInstance().isPanelActive("CopyGoPanel")) {
					UIContainer.getInstance().activePanel ("CopyGoPanel",
				                                       		true,
				                                       		false);
				}
			}
			else if(this_fsm.cntl.transform.position.x > right){
				
				CopyGoPanel.isToLeft = false;
				if (!UIContainer.getInstance().isPanelActive("CopyGoPanel")) {
					UIContainer.getInstance().activePanel ("CopyGoPanel",
				                                       		true,
				                                       		false);
				}
			}
		}
	}
	
	public override void update (FSM fsm)
	{
	}
	
	public override void exit (FSM fsm)
	{
		StopAllCoroutines();
	}

    private IEnumerator action() {
        MonsterFSM fsm = this_fsm;
        while (true) {
            yield return new WaitForSeconds(0.8f);
            
            BaseControl target_cntl = Game.findTarget(this_fsm.cntl.transform.localPosition);
            if (target_cntl != null && target_cntl.hp > 0) {

                // Counts the other targets from findAllTargets within 5 units, skipping the
                // monster itself.
                GameObject[] objs = BaseSkillAction.findAllTargets(this_fsm.cntl);
                int near_count = 0;
                for (int i=0; i<objs.Length; i++) {
                    if (objs[i] == this_fsm.cntl.gameObject) {
                        continue;
                    }
                    if (Vector3.Distance(objs[i].transform.position, this_fsm.cntl.transform.position) <= 5f) {
                        near_count++;
                    }
                }


                // With two or more others nearby, FreeWalk is picked with a chance of 0.55 + 0.45
                // × 0.25, about 66%. Otherwise the chance is 25%.
                if ((near_count >= 2 && UnityEngine.Random.Range(0, 100) < 55) || UnityEngine.Random.Range(0, 100) < 25) {
                    fsm.change(MonsterFSMFreeWalkState.STATE_NAME);
                }
                else {

				    (fsm.findState(MonsterFSMWalkState.STATE_NAME) as MonsterFSMWalkState).target = target_cntl.transform;
				    fsm.change(MonsterFSMWalkState.STATE_NAME);
                }

            }
        }
    }

}
