/*
 * Hitbox for a skill. init reads box size, offset, knockback and float settings, then starts the
 * action coroutine, or removes itself when the duration is not positive. Each frame the coroutine
 * builds a Bounds beside the caster and applies effectTarget to every living, attackable target
 * whose collider overlaps it. Update advances elapsed time, slides the offset by
 * collider_move_speed, and periodically empties attacked_set so targets can be hit again. When
 * elapsed time reaches collider_duration the coroutine ends and the component destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Schemas;

public class SkillColliderAction : BaseSkillAction {
	
	/// <summary>
	/// Used as the Bounds size, so each value is a full width along its axis.
	/// </summary>
	public Vector3 collider_range = Vector3.zero;//碰撞，半径
	public Vector3 collider_dist = Vector3.zero;//碰撞中心与角色中心的距离 ; 需要处理身体的左右问题,面相左边则计算的负号
	public Vector3 collider_move_speed = Vector3.zero;//碰撞盒子每秒的位移,主要用于跟随巫女
	
	public float collider_duration;
	
	/// <summary>
	/// When false, a hit target is removed from the coroutine's target array, so clearing
	/// attacked_set never lets it be hit again.
	/// </summary>
	public bool multi_attack;
	/// <summary>
	/// Seconds between clears of attacked_set; with 0.2 an overlapping target can be hit roughly
	/// every 0.2 s while multi_attack is true.
	/// </summary>
	public float multi_attack_elapse;
	
	/// <summary>
	/// Seconds since this component started updating; compared with collider_duration in Update and
	/// after each coroutine frame.
	/// </summary>
	protected float det_time;
	protected float attacked_set_ticket = 0f;
	protected HashSet<BaseControl> attacked_set = new HashSet<BaseControl>();
	
	public bool float_up;
	public float float_speed;
	public float float_angle;
	public float float_g;
	
	public float move_backward;
	public float move_backward_duration;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		det_time += Time.deltaTime;
		
		//计算中心的偏移量
		if(det_time < collider_duration)
		{
			collider_dist = new Vector3(
				collider_dist.x+collider_move_speed.x*Time.deltaTime,
				collider_dist.y+collider_move_speed.y*Time.deltaTime,
				collider_dist.z+collider_move_speed.z*Time.deltaTime);
			
			
		}
		// Runs even with multi_attack false; then the clear has no effect because hit targets are
		// already out of the array.
		attacked_set_ticket += Time.deltaTime;
		if(attacked_set_ticket >= multi_attack_elapse)
		{
			attacked_set.Clear();
			attacked_set_ticket = 0f;
		}
	}
	
	//效果接口
	private void effectTarget(BaseControl target_cntl)
	{
		//计算施法者,攻击者
		Transform owner = dictParams["owner"] as Transform;
		//计算目标偏移量
		Vector3 dist = target_cntl.transform.position - owner.transform.position;
		// Flattened, unit direction from caster to target; the sign of x picks push direction and
		// mirrors float angles.
		dist.y = 0f;
		dist.Normalize();
		
		SkillSequenceAction action = GetComponent<SkillSequenceAction>();
		bool miss = false;
		int damage = 0;
		damage = cntl.computeDamage( target_cntl ,action == null ? string.Empty : action.skill_id , out miss);
		// Angry casters deal 1.5 times, rounded up: 7 becomes 11.
		if( cntl.isInAngry )
			damage = Mathf.CeilToInt(damage * 1.5f);
		
		if(target_cntl.transform.position.x < cntl.transform.position.x)
			target_cntl.changeOriToRight();
		else
			target_cntl.changeOriToLeft();
		
		// Targets that refuse hurt-back still take the damage below, only without movement.
		if( target_cntl.canBeHurtBack() ){
			if( target_cntl.GetType() == typeof(MonsterControl)){
	
				MonsterControl monster_cntl = target_cntl as MonsterControl;
				// A monster that is not floating and survives the hit is pushed back on the
				// ground, or launched if float_up is set.
				if( monster_cntl.fsm.current().GetType() != typeof(MonsterFSMFloatState) && target_cntl.hp > damage ){
					//怪物受击后的击飞,击飞久了的怪物刚直接是否方式,而不是再回到攻击状态,此处处理此情况
					if( !float_up ){
						MonsterFSMHurtBackState ground_state = monster_cntl.fsm.get(MonsterFSMHurtBackState.STATE_NAME) as MonsterFSMHurtBackState;
						ground_state.duration_ticket = move_backward_duration;
						ground_state.offset_x = dist.x * move_backward;
						monster_cntl.fsm.change(MonsterFSMHurtBackState.STATE_NAME);
					}else{
						MonsterFSMFloatState ground_state = monster_cntl.fsm.get(MonsterFSMFloatState.STATE_NAME) as MonsterFSMFloatState;
						ground_state.float_g = float_g;
						//判断箭的左右
						ground_state.float_angle = float_angle;
						// Leftward hits mirror the angle: 60 becomes 120.
						if( dist.x < 0f )
							ground_state.float_angle = 180f - float_angle;
						else
							ground_state.float_angle = float_angle;
						
						ground_state.float_speed = float_speed;
						monster_cntl.fsm.change(MonsterFSMFloatState.STATE_NAME);
					}
				}else if( monster_cntl.fsm.current().GetType() == typeof(MonsterFSMFloatState) ){
					MonsterFSMFloatState ground_state = monster_cntl.fsm.get(MonsterFSMFloatState.STATE_NAME) as MonsterFSMFloatState;
					//切换到下落
					if( monster_cntl.anim.GetClip("fall") != null ){
						monster_cntl.anim.Play("fall");
					}
					//此处最好用协程来实现 0.3秒后落地,实际实现暂时用此方式不是那么的优雅
					ground_state.pause_end_ticket = Time.time + 0.3f;
				}else{
					// Remaining case: a non-floating monster this hit kills is launched with fixed
					// values, 80 degrees before mirroring.
					float float_g = 10f;
					float float_angle = 80f;
					float float_speed = 6f;
					
					MonsterFSMFloatState ground_state = monster_cntl.fsm.get(MonsterFSMFloatState.STATE_NAME) as MonsterFSMFloatState;
					ground_state.float_g = float_g;
					//判断箭的左右
					ground_state.float_angle = float_angle;
					if( dist.x < 0f )
						ground_state.float_angle = 180f - float_angle;
					else
						ground_state.float_angle = float_angle;
					ground_state.float_speed = float_speed;
					monster_cntl.fsm.change(MonsterFSMFloatState.STATE_NAME);
				}
				
			}else{
				
				// Non-monster targets: survivors get a MoveAction or FloatAction; a lethal hit
				// gets a fixed 20-degree float.
				if( target_cntl.hp > damage )
				{
					if( !float_up ){
						//添加位移效果
						MoveAction move = target_cntl.gameObject.AddComponent<MoveAction>();
						move.offset_x = dist.x * move_backward;
						move.duration = move_backward_duration;
						move.cntl = target_cntl;
						move.enable();
						// actionRegetControl gets the push duration plus 0.5 s, so a 0.3 s push
						// gives 0.8.
						target_cntl.StartCoroutine(target_cntl.actionRegetControl(move_backward_duration+0.5f , true));
					}else{
						//添加漂浮效果,还要判断时候要恢复控制权,原地摔倒的还是原地恢复控制权
						FloatAction float_action = target_cntl.gameObject.AddComponent<FloatAction>();
						float_action.float_g = float_g;
						//判断箭的左右
						if( dist.x < 0f )
							float_action.float_angle = 180f - float_angle;
						else
							float_action.float_angle = float_angle;
						
						float_action.float_speed = float_speed;
						float_action.cntl = target_cntl;
						float_action.enable();
					}
				}
				else
				{
					float float_g = 10f;
					float float_angle = 20f;
					float float_speed = 6f;
					//添加漂浮效果,还要判断时候要恢复控制权,原地摔倒的还是原地恢复控制权
					FloatAction float_action = target_cntl.gameObject.AddComponent<FloatAction>();
					float_action.float_g = float_g;
					//判断箭的左右
					if( dist.x < 0f )
						float_action.float_angle = 180f - float_angle;
					else
						float_action.float_angle = float_angle;
					float_action.float_speed = float_speed;
					float_action.cntl = target_cntl;
					float_action.enable();
				}
			}
		}
		

		//执行伤害
		target_cntl.damage(damage , owner.gameObject);
		

		
	}
	
	//碰撞检测,对场景里的所有可攻击对象进行碰撞检测
	IEnumerator action()
	{
		// Targets are gathered once; objects spawned later are never hit, and destroyed ones
		// appear as null.
		GameObject[] monsters = findAllTargets(cntl);
		
		while(true)
		{
			// Box centre x is scaled by the body's x scale, so a body scaled -1 mirrors the offset
			// to the other side.
			Bounds bounds = new Bounds(transform.position
								+ new Vector3(collider_dist.x*transform.Find("body").localScale.x , collider_dist.y , collider_dist.z), collider_range);
			
			bool has_effect = false;
			
			for(int i = 0 ; i < monsters.Length ; i++)
			{
				if( monsters[i] == null )//此时怪物可能已经死亡了,对象被删除
					continue ;
				
				BaseControl monster_cntl = monsters[i].GetComponent<BaseControl>() ;
				if( monster_cntl == cntl )//自己打自己,跳过
					continue;
				
				// Skips dead or unattackable targets and any whose collider misses the box.
				if( monster_cntl == null || monster_cntl.hp <= 0 || !monster_cntl.canBeAttacked || !monster_cntl.gameObject.collider.bounds.Intersects(bounds) )
					continue;
				
				if( attacked_set.Contains(monster_cntl) )
					continue ;
				
				// A non-monster target running a skill sequence is skipped entirely, with no
				// damage, when that skill's level-1 data has no hurtTriggerSkill. Otherwise its
				// sequence is advanced with forceUseNext before the hit.
				if(monster_cntl.GetType() != typeof(MonsterControl) )//打断主角自己的技能
				{
					SkillSequenceAction action = monster_cntl.GetComponent<SkillSequenceAction>();
					if( action != null ){
						SkillConfigSkillsLvConfig skill_data = SkillDataConfig.getInstance().findBySkillId(action.skill_id,1);
						if( skill_data.hurtTriggerSkill == null ){
							continue;
						}
						action.forceUseNext();
					}
				}
				
				if(!multi_attack)
					monsters[i] = null;
				effectTarget(monster_cntl);
				
				attacked_set.Add(monster_cntl);
				has_effect = true;
			}
			
			// Any hit by a non-monster caster this frame triggers SlowDownAction.prepare.
			if( has_effect && cntl.GetType() != typeof(MonsterControl)){
				SlowDownAction.prepare(0.01f , 0.01f);
			}
			
			yield return null;
			// Checked after the yield, so each box gets at least one detection pass.
			if(det_time >= collider_duration)
				break;
		}
		
		DestroyImmediate(this);
	}
	
	//初始化
	public override bool init()
	{
		base.init();
		
		// Each key except collider_move_speed must exist and unbox to exactly this type; a missing
		// key or a double in place of a float throws.
		collider_duration = (float)dictParams["collider_duration"] ;
		collider_range = (Vector3)dictParams["collider_range"] ;
		collider_dist = (Vector3)dictParams["collider_dist"];
		move_backward = (float)dictParams["move_backward"] ;
		move_backward_duration = (float)dictParams["move_backward_duration"] ;
		float_up = (bool)dictParams["float_up"] ;
		float_speed = (float)dictParams["float_speed"] ;
		float_angle = (float)dictParams["float_angle"] ;
		float_g = (float)dictParams["float_g"] ;
		multi_attack = (bool)dictParams["multi_attack"];
		multi_attack_elapse = (float)dictParams["multi_attack_elapse"] ;
		
		if( dictParams.ContainsKey("collider_move_speed")) {
			collider_move_speed = (Vector3)dictParams["collider_move_speed"];
		}
		
		// A duration of zero or less removes the component without any detection pass.
		if(collider_duration > 0f){
			StartCoroutine(action());
		}else{
			DestroyImmediate(this);
		}
		return true;
	}
}
