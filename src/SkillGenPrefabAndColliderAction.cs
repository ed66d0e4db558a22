/*
 * Loads an effect asset, places it beside the caster and mirrors it to the side the owner faces,
 * then attaches a lifetime timer, a target-effect component and an EffectMove mover to it. When
 * the mover reports a target other than the caster, the target gets the first effect's target
 * action and an optional hit effect. A second mover then starts at the first effect's position,
 * loaded from prefab_name_on_collider_trigger or built on an empty GameObject, and is configured
 * from the fields ending in 2. All settings are read from dictParams in init and used later by the
 * nested load and hit callbacks, which capture these fields and the caster.
 */
using UnityEngine;

/// <summary>
/// Spawns a moving effect that hits targets and, on each hit, can spawn a second moving effect
/// configured by the fields ending in 2.
/// </summary>
public class SkillGenPrefabAndColliderAction : BaseSkillAction
{
	/// <summary>
	/// Asset name; the loader gets "effect/" plus this name, e.g. "fireball" loads
	/// "effect/fireball".
	/// </summary>
	public string prefab_name = string.Empty;
	public Vector3 scale = Vector3.one;
	/// <summary>
	/// Base local rotation; the facing check in init adds 15 to x, or subtracts 15 and adds 180 to
	/// y when the owner faces left.
	/// </summary>
	public Vector3 eular = Vector3.zero;
	public Vector3 moveSpeed = Vector3.zero;
	/// <summary>
	/// Offset from the caster's local position; only x is scaled by the body's x scale.
	/// </summary>
	public Vector3 pos = Vector3.zero;
	/// <summary>
	/// Passed to the first EffectMove as its collider_range.
	/// </summary>
	public Vector3 collider_range = Vector3.zero;
	
	/// <summary>
	/// Optional effect spawned on each hit target; when empty, no hit effect is loaded.
	/// </summary>
	public string hit_effect_name = string.Empty;
	
	public Vector3 hit_eulerAngles = Vector3.zero;
	
	/// <summary>
	/// Defaults to zero, so without a "hit_scale" key the spawned hit effect gets a zero local
	/// scale.
	/// </summary>
	public Vector3 hit_scale = Vector3.zero;
	
	public Vector3 hit_pos = Vector3.zero;
	
	
	
	/// <summary>
	/// When empty, the follow-up mover is built on an empty GameObject instead of a loaded asset.
	/// </summary>
	public string prefab_name_on_collider_trigger = string.Empty;
	public string hit_effect_name2 = string.Empty;
	
	/// <summary>
	/// The hit_*2 values are applied local to targets of the second mover, the same way the hit_*
	/// values are applied for the first.
	/// </summary>
	public Vector3 hit_eulerAngles2 = Vector3.zero;
	
	public Vector3 hit_scale2 = Vector3.zero;
	
	public Vector3 hit_pos2 = Vector3.zero;
	
	public Vector3 collider_range2 = Vector3.zero;
	public Vector3 moveSpeed2 = Vector3.zero;
	
	/// <summary>
	/// These four values are copied unchanged onto the first effect's SkillEffectTargetAction.
	/// </summary>
	public float move_backward = 0;
	public float move_backward_duration = 0;
	
	public bool float_up = false;
	public float float_speed = 0;
	
	public float float_angle = 0;
	
	public float float_g = 0;
	
	public float move_backward2 = 0;
	
	public float move_backward_duration2 = 0;
	
	/// <summary>
	/// float_up2 through float_g2 are copied onto the second mover's SkillEffectTargetAction.
	/// </summary>
	public bool float_up2 = false;
	public float float_speed2 = 0;
	
	public float float_angle2 = 0;
	
	public float float_g2 = 0;
	
	/// <summary>
	/// Passed to EffectMove as ismulti_attack and multi_attack; the pair ending in 2 goes to the
	/// second mover.
	/// </summary>
	public bool ismulti_attack = false;
	public float multi_attack_elapse = 0; 
	
	
	
	public bool ismulti_attack2 = false;
	public float multi_attack_elapse2 = 0;
	
	
	/// <summary>
	/// Only the first effect uses these; follow-up and hit effects always get a 3 second lifetime.
	/// </summary>
	public bool auto_destroy = false;
	public float auto_destroy_delay = 0;
	
	
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnDestroy()
	{
		
	}
	
	/// <summary>
	/// Returns true as soon as the asset load is requested, before the effect exists; all setup
	/// happens in the load callback.
	/// </summary>
	public override bool init(){
		base.init();
		// These keys are read unconditionally, so a missing one throws; the keys read below under
		// ContainsKey are optional and keep their field defaults.
		prefab_name = (string)dictParams["prefab_name"];
		scale = (Vector3)dictParams["scale"];
		eular = (Vector3)dictParams["eular"];
		moveSpeed = (Vector3)dictParams["moveSpeed"];
		pos = (Vector3)dictParams["pos"];
		collider_range = (Vector3)dictParams["collider_range"];
		prefab_name_on_collider_trigger = (string)dictParams["prefab_name_on_collider_trigger"];
		
		// The casts unbox, so each stored value must be a boxed value of exactly that type; for
		// example a boxed double or int under "move_backward" throws InvalidCastException.
		move_backward = (float)dictParams["move_backward"];
		move_backward_duration = (float)dictParams["move_backward_duration"];
		
		float_up = (bool)dictParams["float_up"];
		float_speed = (float)dictParams["float_speed"];
		
		float_angle = (float)dictParams["float_angle"];
		
		float_g = (float)dictParams["float_g"];
		
		if(dictParams.ContainsKey("hit_effect_name")){
			hit_effect_name = (string)dictParams["hit_effect_name"];	
		}
		
		if(dictParams.ContainsKey("hit_effect_name2")){
			hit_effect_name2 = (string)dictParams["hit_effect_name2"];	
		}
		
		if(dictParams.ContainsKey("hit_pos")){
			hit_pos = (Vector3)dictParams["hit_pos"];
		}
		
		if(dictParams.ContainsKey("hit_scale")){
			hit_scale = (Vector3)dictParams["hit_scale"];
		}
		
		if(dictParams.ContainsKey("hit_eulerAngles")){
			hit_eulerAngles = (Vector3)dictParams["hit_eulerAngles"];
		}
		
		if(dictParams.ContainsKey("hit_pos2")){
			hit_pos2 = (Vector3)dictParams["hit_pos2"];
		}
		
		if(dictParams.ContainsKey("hit_scale2")){
			hit_scale2 = (Vector3)dictParams["hit_scale2"];
		}
		
		if(dictParams.ContainsKey("hit_eulerAngles2")){
			hit_eulerAngles2 = (Vector3)dictParams["hit_eulerAngles2"];
		}
		
		if(dictParams.ContainsKey("ismulti_attack")){
			ismulti_attack = (bool)dictParams["ismulti_attack"];
		}
		if(dictParams.ContainsKey("ismulti_attack2")){
			ismulti_attack2 = (bool)dictParams["ismulti_attack2"];
		}
		if(dictParams.ContainsKey("multi_attack_elapse")){
			multi_attack_elapse = (float)dictParams["multi_attack_elapse"];
		}
		if(dictParams.ContainsKey("multi_attack_elapse2")){
			multi_attack_elapse2 = (float)dictParams["multi_attack_elapse2"];
		}
		if(dictParams.ContainsKey("collider_range2")){
			collider_range2 = (Vector3)dictParams["collider_range2"];
		}
		if(dictParams.ContainsKey("move_backward2")){
			move_backward2 = (float)dictParams["move_backward2"];
		}
		
		if(dictParams.ContainsKey("move_backward_duration2")){
			move_backward_duration2 = (float)dictParams["move_backward_duration2"];
		}
		
		if(dictParams.ContainsKey("float_up2")){
			float_up2 = (bool)dictParams["float_up2"];
		}
		
		if(dictParams.ContainsKey("float_speed2")){
			float_speed2 = (float)dictParams["float_speed2"];
		}
		if(dictParams.ContainsKey("float_angle2")){
			float_angle2 = (float)dictParams["float_angle2"];
		}
		
		if(dictParams.ContainsKey("float_g2")){
			float_g2 = (float)dictParams["float_g2"];
		}
		
		if(dictParams.ContainsKey("moveSpeed2")){
			moveSpeed2 = (Vector3)dictParams["moveSpeed2"];
		}
		
		if(dictParams.ContainsKey("auto_destroy")){
			auto_destroy = (bool)dictParams["auto_destroy"];
		}
		
		if(dictParams.ContainsKey("auto_destroy_delay")){
			auto_destroy_delay = (float)dictParams["auto_destroy_delay"];
		}
		
		// Everything after this runs in the load callback, so the action stays attached until the
		// effect has loaded.
		ResourceHelper.Instantiate("effect/"+prefab_name,"effect/"+prefab_name,delegate(string name,Object res){
			// If the loaded asset is not a GameObject, prefab is null and the next assignment
			// throws.
			GameObject prefab = Instantiate(res) as GameObject;
			// X offset is multiplied by the body's x scale so the effect mirrors to the side the
			// owner faces.
			prefab.transform.localPosition = new Vector3(
			cntl.transform.localPosition.x+pos.x*this.owner.transform.Find("body").localScale.x,
			cntl.transform.localPosition.y+(pos.y),
			cntl.transform.localPosition.z+pos.z
			);
			// minus for left
			if(this.owner.transform.Find("body").localScale.x == -1)
			{
				// Facing left, with eular (0,0,0) and scale (1,1,1), this gives angles (-15,180,0)
				// and scale (-1,1,1).
				prefab.transform.localEulerAngles = new Vector3(eular.x-15, eular.y+180, eular.z);
				prefab.transform.localScale = new Vector3(-1*scale.x,scale.y,scale.z);
				
			}else{
				// Any body x scale other than exactly -1, such as -0.5, takes this right-facing
				// branch.
				prefab.transform.localEulerAngles = new Vector3(eular.x+15, eular.y, eular.z);	
				prefab.transform.localScale = scale;
			}
			// The duration is set before enable() so the timer starts with the chosen value.
			DelayDestroyObjectAction destroy_action = prefab.AddComponent<DelayDestroyObjectAction>();
			// Without auto_destroy the effect still lives only 5 seconds, e.g. auto_destroy with
			// delay 2 ends it after 2.
			destroy_action.duration = auto_destroy?auto_destroy_delay:5;
			destroy_action.enable();
			
			//add target effect
			SkillEffectTargetAction effect_target_action = prefab.AddComponent<SkillEffectTargetAction>();
			// These copies feed effectTarget, which the hit delegate calls for each accepted
			// target.
			effect_target_action.float_g = float_g;
			effect_target_action.float_angle = float_angle;
			effect_target_action.float_speed = float_speed;
			effect_target_action.float_up = float_up;
			effect_target_action.move_backward = move_backward;
			effect_target_action.move_backward_duration = move_backward_duration;
			effect_target_action.source = cntl.transform;
			// Requires a SkillSequenceAction on the same object; the id is copied so follow-up
			// effects report the same skill.
			effect_target_action.skillId = base.GetComponent<SkillSequenceAction>().skill_id;
			
			// The mover gets the caster as its source; its collider_trigger is assigned below and
			// enable() is called only after that.
			EffectMove move = prefab.AddComponent<EffectMove>();
			move.moveSpeed = moveSpeed;
			move.source = cntl;
			move.collider_check = true;
			move.collider_range = collider_range;
			move.ismulti_attack = ismulti_attack;
			move.multi_attack = multi_attack_elapse;
			
			// Each hit handled here runs effectTarget, then starts the follow-up, then requests
			// the hit effect, in that order.
			move.collider_trigger = delegate(BaseControl target_cntl){
				
				// Hits on the caster itself are ignored and return false.
				if(target_cntl != cntl){
					// GetComponent finds the action added above, the same object as
					// effect_target_action.
					prefab.GetComponent<SkillEffectTargetAction>().effectTarget(target_cntl);
					// With a follow-up prefab named, the second mover uses that asset; otherwise
					// an empty GameObject carries the same second mover.
					if(!string.IsNullOrEmpty(this.prefab_name_on_collider_trigger))
					{
						// This load is asynchronous, so the follow-up appears once the asset
						// arrives, placed where the first effect is at that moment.
						ResourceHelper.Instantiate("effect/"+prefab_name_on_collider_trigger,"effect/"+prefab_name_on_collider_trigger,delegate(string name2,Object res2){
							GameObject prefab2 = Instantiate(res2) as GameObject;
							// The follow-up starts where the first effect was at the moment of the
							// hit.
							prefab2.transform.position = prefab.transform.position;
							
							DelayDestroyObjectAction destroy_action2 = prefab2.AddComponent<DelayDestroyObjectAction>();
							// Follow-ups live a fixed 3 seconds, whatever auto_destroy says.
							destroy_action2.duration = 3;
							destroy_action2.enable();
							
							SkillEffectTargetAction effect_target_action2 = prefab2.AddComponent<SkillEffectTargetAction>();
							effect_target_action2.float_g = float_g2;
							effect_target_action2.float_angle = float_angle2;
							effect_target_action2.float_speed = float_speed2;
							effect_target_action2.float_up = float_up2;
							effect_target_action2.source = cntl.transform;
							// Copied from the first effect's action, which read it from the
							// SkillSequenceAction.
							effect_target_action2.skillId = effect_target_action.skillId;
							
							EffectMove move2 = prefab2.AddComponent<EffectMove>();
							move2.moveSpeed = moveSpeed2;
							move2.source = cntl;
							move2.collider_check = true;
							move2.collider_range = collider_range2;
							move2.ismulti_attack = ismulti_attack2 ;
							move2.multi_attack = multi_attack_elapse2 ;
							
							// Unlike the first trigger, this one does not skip the caster and
							// returns true for every target.
							move2.collider_trigger = delegate(BaseControl target_cntl2){
								
								// As on the empty-object path below, a hit effect loads only
								// when hit_effect_name2 is set.
								if(!string.IsNullOrEmpty(this.hit_effect_name2))
								ResourceHelper.Instantiate("effect/"+hit_effect_name2,"effect/"+hit_effect_name2,delegate(string hitname2,Object hitres2){
									GameObject hit2 = Instantiate(hitres2) as GameObject;
									// Parented to the target so the hit effect follows it;
									// hit_pos2 and the other values are local to the target.
									hit2.transform.parent = target_cntl2.transform;
									hit2.transform.localScale = hit_scale2;
									hit2.transform.localPosition = hit_pos2;
									hit2.transform.localEulerAngles = hit_eulerAngles2;
									
									DelayDestroyObjectAction destroy_action_hit2 = hit2.AddComponent<DelayDestroyObjectAction>();
									destroy_action_hit2.duration = 3;
									destroy_action_hit2.enable();
								},true);
								return true;
							};
							move2.enable();	
						},true);
					}else{
						// The empty-object path stops here if the caster is gone.
						if(cntl==null){
							return true;	
						}
						// A new GameObject starts at the world origin and is moved onto the first
						// effect before any component is added.
						GameObject prefab2 = new GameObject();
						prefab2.transform.position = prefab.transform.position;
							
						DelayDestroyObjectAction destroy_action2 = prefab2.AddComponent<DelayDestroyObjectAction>();
						destroy_action2.duration = 3;
						destroy_action2.enable();
						
						 SkillEffectTargetAction effect_target_action2 = prefab2.AddComponent<SkillEffectTargetAction>();
						effect_target_action2.float_g = float_g2;
						effect_target_action2.float_angle = float_angle2;
						effect_target_action2.float_speed = float_speed2;
						effect_target_action2.float_up = float_up2;
						effect_target_action2.source = cntl.transform;
						effect_target_action2.skillId = effect_target_action.skillId;
						
						
						EffectMove move2 = prefab2.AddComponent<EffectMove>();
						move2.moveSpeed = moveSpeed2;
						move2.source = cntl;
						move2.collider_check = true;
						move2.collider_range = collider_range2;
						move2.ismulti_attack = ismulti_attack2 ;
						move2.multi_attack = multi_attack_elapse2 ;
						
						move2.collider_trigger = delegate(BaseControl target_cntl2){
							if(!string.IsNullOrEmpty(this.hit_effect_name2))
							{
								ResourceHelper.Instantiate("effect/"+hit_effect_name2,"effect/"+hit_effect_name2,delegate(string hitname2,Object hitres2){
									GameObject hit2 = Instantiate(hitres2) as GameObject;
									hit2.transform.parent = target_cntl2.transform;
									hit2.transform.localScale = hit_scale2;
									hit2.transform.localPosition = hit_pos2;
									hit2.transform.localEulerAngles = hit_eulerAngles2;
									
									DelayDestroyObjectAction destroy_action_hit2 = hit2.AddComponent<DelayDestroyObjectAction>();
									destroy_action_hit2.duration = 3;
									destroy_action_hit2.enable();
								},true);
							}
							return true;
						};
						move2.enable();	
					}
					
					
					
					// Requested after the follow-up load starts; the two loads finish
					// independently of each other.
					if(!string.IsNullOrEmpty(hit_effect_name))
					{
						ResourceHelper.Instantiate("effect/"+hit_effect_name,"effect/"+hit_effect_name,delegate(string hitname,Object hitres){
							GameObject hit = Instantiate(hitres) as GameObject;
							hit.transform.parent = target_cntl.transform;
							hit.transform.localScale = hit_scale;
							hit.transform.localPosition = hit_pos;
							hit.transform.localEulerAngles = hit_eulerAngles;
							
							DelayDestroyObjectAction destroy_action_hit = hit.AddComponent<DelayDestroyObjectAction>();
							destroy_action_hit.duration = 3;
							destroy_action_hit.enable();
						},true);
					}
					return true;
				}
				return false;
			};
			// Enabling last means the mover can only report hits once the delegate is in place.
			move.enable();
			// The action removes itself once the effect and its movers are set up.
			DestroyImmediate(this);
		},true);
		// Always true, even if the asset later fails to load.
		return true;
	}
}
