/*
 * Skill step that reads move_forward, move_upward and move_duration from its parameters, starts a
 * move on the controller's object through BaseControl.createMoveAction, then removes itself at
 * once.
 */
using UnityEngine;

public class SkillMoveAction : BaseSkillAction {

	public float move_forward = 0;	
	public float move_upward = 0;	
	public float move_duration = 0;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public override bool init (){
		base.init();
		move_forward = (float)dictParams["move_forward"];
		move_upward = (float)dictParams["move_upward"];
		move_duration = (float)dictParams["move_duration"];
		BaseControl.createMoveAction(cntl.gameObject,move_forward,move_upward, 0,null,null,null,move_duration);
		DestroyImmediate(this);
		
		return true;
	}
}
