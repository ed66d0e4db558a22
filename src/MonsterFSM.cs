/*
 * Builds a monster's state machine by adding one component per state to the monster's GameObject
 * and registering each under its STATE_NAME. change disables the old state, then enables and
 * enters the new one after injecting the machine into it. The attack state faces its target,
 * starts a skill sequence for the chosen skill and returns to Stand after 1.8 seconds.
 */
using UnityEngine;
using Schemas;
using System.Collections.Generic;

public class MonsterFSM : FSM {
    public MonsterControl cntl;
    public bool hasAi = true;

	public MonsterFSM(MonsterControl cntl) {
        this.cntl = cntl;

        // All state components are added up front and then toggled through enabled, so switching
        // states never creates components.
        states.Add(MonsterFSMStandState.STATE_NAME, cntl.gameObject.AddComponent<MonsterFSMStandState>());
        states.Add(MonsterFSMWalkState.STATE_NAME, cntl.gameObject.AddComponent<MonsterFSMWalkState>());
        states.Add(MonsterFSMAttackState.STATE_NAME, cntl.gameObject.AddComponent<MonsterFSMAttackState>());
        states.Add(MonsterFSMDeadState.STATE_NAME, cntl.gameObject.AddComponent<MonsterFSMDeadState>());
		states.Add(MonsterFSMWaitState.STATE_NAME, cntl.gameObject.AddComponent<MonsterFSMWaitState>());
		states.Add(MonsterFSMHurtBackState.STATE_NAME, cntl.gameObject.AddComponent<MonsterFSMHurtBackState>());
		states.Add(MonsterFSMFloatState.STATE_NAME, cntl.gameObject.AddComponent<MonsterFSMFloatState>());
		states.Add(MonsterFSMFallState.STATE_NAME, cntl.gameObject.AddComponent<MonsterFSMFallState>());

	    
	}

	/// <summary>
	/// Unknown names are ignored and the current state stays. exit runs before the new state's
	/// enter, and this_fsm is set before enter because states read it there.
	/// </summary>
	public override void change(string name) {
		if (states.ContainsKey(name)) {
            if (currentState != null) {
                currentState.exit(this);
                currentState.enabled = false;
            }

			currentState = states[name];
            currentState.enabled = true;
            (currentState as MonsterFSMState).this_fsm = this;
			currentState.enter(this);
		}
	}

	/// <summary>
	/// States use this to reach a sibling state and preset its fields, such as a walk target,
	/// before calling change.
	/// </summary>
	public FSMState findState(string name) {
		return states [name];
	}

    public void pause() {
        currentState.enabled = false;
    }

    public void resume() {
        currentState.enabled = true;
    }
}


public class MonsterFSMAttackState : MonsterFSMState {
    public static string STATE_NAME = "Attack";
    public BaseControl target_cntl;
    protected float attack_ticket;
    public float skill_dist;
    public string skill_id = string.Empty;

    /// <summary>
    /// When hp is zero or below it returns without switching. Otherwise it faces the target along
    /// x, using a direction flattened in z.
    /// </summary>
    public override void enter(FSM fsm) {

        if (this_fsm.cntl.hp <= 0) {
            return;
        }

        if (target_cntl == null) {
            fsm.change(MonsterFSMStandState.STATE_NAME);
            return;
        }

        Vector3 det = target_cntl.transform.position - this_fsm.cntl.transform.position;
        det.z = 0;
        float m = det.magnitude;
        Vector3 dir = det.normalized;
        if (dir.x < 0) {
            this_fsm.cntl.changeOriToLeft();
        }
        else {
            this_fsm.cntl.changeOriToRight();
        }


		// It uses the level 1 config and the resource of its first continuous skill. If no
		// template is found, no action starts and attack_ticket keeps its previous value.
		SkillConfigSkillsLvConfig cfg = SkillDataConfig.getInstance().findBySkillId(skill_id, 1);
		SkillTemplate skill = SkillConfig.findSkill(cfg.continuousSkill[0].resourceId);

        if (skill == null) {
            return;
        }
        SkillSequenceAction act = this_fsm.cntl.gameObject.AddComponent<SkillSequenceAction>();
        act.atoms = new List<SkillAtomTemplate>(skill.atoms);
        act.steps = new SkillTemplate[] { skill };
        act.skill_id = skill.id;
		act.enable();
        this_fsm.cntl.playSound("hit", false);


        attack_ticket = Time.time;
    }

    /// <summary>
    /// For example, if the state was entered at 10.0 s, the first update at 11.8 s or later
    /// switches to Stand.
    /// </summary>
    public override void update(FSM fsm) {
        if (Time.time - attack_ticket >= 1.8f) {
            fsm.change(MonsterFSMStandState.STATE_NAME);
        }
    }

    public override void exit(FSM fsm) {
    }
}
