/*
 * Applies one hit from a source caster to a target. It computes damage with skillId, turns the
 * target by which side it stands on, and applies knockback or a launch when the target allows it.
 * Then it deals the damage. Unlike SkillColliderAction's hit, there is no anger multiplier. A
 * monster already floating is relaunched with fixed values rather than sent to its fall animation.
 */
using UnityEngine;

public class SkillEffectTargetAction : MonoBehaviour {

	public Transform source;
	
	public bool float_up;
	public float float_speed;
	public float float_angle;
	public float float_g;
	
	public float move_backward;
	public float move_backward_duration;
	
	public string skillId = string.Empty;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	//效果接口
	public void effectTarget(BaseControl target_cntl)
	{
		// With no source, or a source without BaseControl, nothing happens, not even damage.
		if( source == null )
			return ;
		
		BaseControl cntl = source.GetComponent<BaseControl>() ;
		if( cntl == null )
			return ;
		
		//计算目标偏移量
		Vector3 dist = target_cntl.transform.position - source.transform.position;
		// Flattened unit direction from source to target; its x sign sets push direction and angle
		// mirroring.
		dist.y = 0f;
		dist.Normalize();
		
		bool miss = false;
		// skillId defaults to empty when never set.
		int damage = cntl.computeDamage( target_cntl , skillId , out miss);
				
		if(target_cntl.transform.position.x < cntl.transform.position.x)
			target_cntl.changeOriToRight();
		else
			target_cntl.changeOriToLeft();
		
		// Targets that refuse hurt-back skip movement but still take the damage.
		if( target_cntl.canBeHurtBack() ){
			if( target_cntl.GetType() == typeof(MonsterControl)){
				
				MonsterControl monster_cntl = target_cntl as MonsterControl;
				// A non-floating monster that survives is pushed back, or launched with this
				// component's settings if float_up is set.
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
						// Leftward hits mirror the angle: 45 becomes 135.
						if( dist.x < 0f )
							ground_state.float_angle = 180f - float_angle;
						else
							ground_state.float_angle = float_angle;
						
						ground_state.float_speed = float_speed;
						monster_cntl.fsm.change(MonsterFSMFloatState.STATE_NAME);
					}
				}else{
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
				// Non-monster survivors get MoveAction or FloatAction from this component's
				// settings.
				if( target_cntl.hp > damage )
				{
					if( !float_up ){
						//添加位移效果
						MoveAction move = target_cntl.gameObject.AddComponent<MoveAction>();
						move.offset_x = dist.x * move_backward;
						move.duration = move_backward_duration;
						move.cntl = target_cntl;
						move.enable();
						// Control is restored through actionRegetControl after the push duration
						// plus 0.5 s.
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
					// A lethal hit on a non-monster uses a fixed float of 20 degrees, mirrored to
					// 160 for leftward hits.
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
		target_cntl.damage(damage , source.gameObject);
		
	}
}
