/*
 * Chases target. A coroutine re-aims once per second, and update moves along that direction at 2.5
 * units per second while facing along x. With AI, each frame it draws one of up to three skills
 * from the monster config, weighted by their ratios. It attacks when the target is within that
 * skill's x range and nearly aligned in z, and with no target it falls back to Stand.
 */
using System;
using System.Collections;
using UnityEngine;
using Schemas;
using System.Collections.Generic;

public class MonsterFSMWalkState : MonsterFSMState {
    public static string STATE_NAME = "Walk";

	public Transform target;
	public long cur_ticket = 0;
    public Vector3 dir = Vector3.zero;

	public override void enter (FSM fsm)
	{
		this_fsm.cntl.anim.Play ("move");
		
		StartCoroutine (action ());
	}

    

	public override void update (FSM fsm)
	{
		if (target == null) {
			this_fsm.change (MonsterFSMStandState.STATE_NAME);
			return;
		}
		
        Vector3 next = this_fsm.cntl.transform.position + dir * Time.deltaTime * 2.5f;
        next.y = 0;
		this_fsm.cntl.transform.position = next;
		
		if (dir.x < 0) {
			this_fsm.cntl.changeOriToLeft ();
		} else if (dir.x > 0) {
			this_fsm.cntl.changeOriToRight ();
		}
		
		//check attack
		if (this_fsm.hasAi) {
			Vector3 det = target.position - this_fsm.cntl.transform.position;
            det.y = 0;
			float m = det.magnitude;
			
			Schemas.MonsterConfigMonster mo = MonsterConfig.findById (this_fsm.cntl.id.ToString());
	        int atk_ratio_max = 0;
	        List<string> skill_ids = new List<string> ();
	        List<float> atk_distances = new List<float> ();
	        List<int> atk_ratios = new List<int> ();
	        
	        skill_ids.Add (mo.skillId1.ToString());
	        atk_distances.Add ((float)mo.atkDisX1);
	        atk_ratios.Add (mo.atkRatio1);
	        atk_ratio_max += mo.atkRatio1;
	        
	        if (mo.skillId2Specified) {
	            skill_ids.Add (mo.skillId2.ToString());
	            atk_distances.Add ((float)mo.atkDisX2);
	            atk_ratios.Add (mo.atkRatio2);
	            atk_ratio_max += mo.atkRatio2;
	        }
	        
	        if (mo.skillId3Specified) {
	            skill_ids.Add (mo.skillId3.ToString());
	            atk_distances.Add ((float)mo.atkDisX3);
	            atk_ratios.Add (mo.atkRatio3);
	            atk_ratio_max += mo.atkRatio3;
	        }
	        
	        // This is a weighted pick: with ratios 50, 30 and 20, a roll of 65 passes 50, becomes
	        // 15 and lands on the second skill.
	        int rand = UnityEngine.Random.Range (0, atk_ratio_max);
	        int idx = 0;
	        for (int i=0; i<atk_ratios.Count; i++) {
	            if (rand < atk_ratios[i]) {
	                idx = i;
	                break;
	            }
	            rand -= atk_ratios[i];
	        }
	       
	        float atk_dist = atk_distances[idx];
	        string skill_id = skill_ids[idx];
			
			// Attacks only at a distance between 1 and the skill's range with z within 0.4. The
			// pick is redrawn every frame, so the range being tested changes from frame to frame.
			if (m >= 1f && m <= atk_dist && Mathf.Abs(det.z) <= 0.4f) {
				MonsterFSMAttackState attState = (MonsterFSMAttackState)this_fsm.findState (MonsterFSMAttackState.STATE_NAME);
                attState.target_cntl = target.GetComponent<BaseControl>();
				attState.skill_id = skill_id;
				attState.skill_dist = atk_dist;
				this_fsm.change (MonsterFSMAttackState.STATE_NAME);
			}
			else {
				this_fsm.cntl.anim.Play ("move");
			}
		}	
	}
	
	public override void exit (FSM fsm)
	{
		StopAllCoroutines();
	}

    private IEnumerator action() {
        MonsterFSM fsm = this_fsm;
        while (fsm.cntl.hp > 0) {
            Vector3 det = target.position - fsm.cntl.transform.position;

			//Check is need to adjust to z-pos
            float dist = det.magnitude;
            // Small z gaps are ignored so the monster closes in along x only.
            if (Mathf.Abs(det.z) <= 0.4f) {
                det.z = 0;
            }

            Vector3 dir = det.normalized;

            // Holds a band in x. At 1.2 to 2 units it stops moving in x, and closer than 1.2 it
            // backs away, or steps toward -x when exactly aligned.
            if (Mathf.Abs (det.x) >= 1.2f && Mathf.Abs (det.x) <= 2f) {
				dir.x = 0;
			} else if (Mathf.Abs (det.x) < 1.2f) {
				if (dir.x == 0) {
					dir.x = -1;
				} else {
					dir.x = -dir.x;
				}
			}

            // The new direction is adopted only when Zone.single is set; otherwise the state keeps
            // its previous direction.
            if (Zone.single) {
                this.dir = dir;
            }

            yield return new WaitForSeconds(1);
        }
    }
}
