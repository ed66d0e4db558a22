/*
 * Base component for skill effects. initWithParams keeps the parameter dictionary and reads the
 * caster from "owner". It calls the virtual init, which subclasses override, only when that caster
 * has a BaseControl. findAllTargets picks the tagged objects a caster can hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseSkillAction : MonoBehaviour {
	
	protected Dictionary<string,object> dictParams ;
	protected Transform owner ;
	protected BaseControl cntl;
	// Use this for initialization
	void Start () {
		
	}
	
	//初始化
	public virtual void initWithParams(Dictionary<string,object> dictParams )
	{
		this.dictParams = dictParams;
		owner = dictParams["owner"] as Transform;
		if( owner == null )
			return ;
		
		//初始化参数
		cntl = owner.GetComponent<BaseControl>();
		if( cntl != null ){
			init();
		}
	}
	
	//继承类，实现效果
	public virtual bool init(){ 
		return true;
	}
	
	//查找目标对象, 对于玩家服务器对战来说,玩家都属于玩家,不存在npc的概念
	public static GameObject[] findAllTargets(BaseControl cntl)
	{
		GameObject[] targets;
		// Exact type check: only a PlayerControl outside vs mode gets "Monster" targets. Every
		// other caster, and any caster in vs mode, gets "Player" targets.
		if( Game.playerType != GamePlayerType.vs && cntl.GetType() == typeof(PlayerControl) ) 
			targets = GameObject.FindGameObjectsWithTag("Monster");
		else
			targets = GameObject.FindGameObjectsWithTag("Player");
		
		return targets;
	}
}
