/*
 * Skill step that sets the named clip's speed, then plays or queues it on the controller's
 * Animation in init. It destroys itself once the clip has been seen playing and has stopped.
 */
using UnityEngine;

public class SkillPlayAnimationAction : BaseSkillAction {

	public string anim_name = string.Empty;
	public float anim_speed = 1;
	public bool anim_queued = false;
	
	protected bool is_already_play = false;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// is_already_play matters for a queued clip: until the clip starts, IsPlaying is false,
		// and the component must not be removed yet.
		if(!cntl.anim.IsPlaying(anim_name))
		{
			if(is_already_play){
				DestroyImmediate(this);
			}
		}else{
			is_already_play = true;
		}
	}
	
	public override bool init (){
		base.init();
		anim_name = (string)dictParams["anim_name"];
		anim_speed = (float)dictParams["anim_speed"];
		anim_queued = (bool)dictParams["anim_queued"];
		
		cntl.anim[anim_name].speed = anim_speed;
		
		if(anim_queued){
			cntl.anim.PlayQueued(anim_name);
		}else{
			cntl.anim.Play(anim_name);
		}
		
		return true;
	}
}
