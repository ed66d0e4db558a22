/*
 * A monster unit built on BaseControl. It takes stats from its config entry, drives its behaviour
 * through a MonsterFSM ticked each frame, and reports hits and death to the HUD panels and the
 * zone. Outside edit mode, the spawn record raw decides whether the FSM starts in init or on the
 * first hit that leaves the monster alive.
 */
using UnityEngine;
using Schemas;
public class MonsterControl : BaseControl {

    public int monsterid = 0;
    public MonsterFSM fsm;
    public bool edit = false;
    public static int monster_id_count = 0;

	public float create_time;
	public MonsterConfigMonster attr;
    // 本次批次出现第几个
    public int batchIdx = 0;

    // 原始数据配置作为参考
    public ZoneMonsterBornInfo raw = null;

    public bool hasAi = false;//怪物自身是否有Ai

	// Use this for initialization
	void Start () {

		// The collider stays off until init enables it.
		GetComponent<Collider>().enabled = false;
		create_time = Time.time;


		// Only edit mode calls init from here.
		if(edit){
			init();
		}
		
	}
	
	// Update is called once per frame
	void Update () {
        // fsm stays null for trigger modes that start on a hit, and Update skips it until then.
        if (fsm != null)
        {
            fsm.update();
        }
	}

	public override void init(){
		base.init();

        anim = transform.Find("body").animation;
        GetComponent<Collider>().enabled = true;
		
		if(attr != null){
			hp = attr.hp;
			maxhp = attr.hp;
			// Defence, crit, hit and dodge are fixed values rather than read from attr; by
			// computeDamage's formula, cri 10 crits almost every hit on a level 1 target.
			defend = 0;
			cri = 10;
			hit = 100;
			dodge = 0;
            atk = attr.atk;
		}

		// Fallback used when attr is null or gives 0 hp.
		if(hp == 0){
			hp = 100;
			maxhp = 100;
		}

       
		transform.Find("body").localPosition = Vector3.zero;
		
		if(!edit){
            // Requires raw outside edit mode. NONE and MOVE_TOUCH start the FSM in the stand state
            // here. Any other mode is only logged, which leaves fsm null until damage starts it
            // for SEE_OR_BORE.
            if (raw.raw.appear_battle_trigger_mode ==  MonsterAppearTriggerMode.NONE)
            {// 无需触发直接就是战斗状态
                fsm = new MonsterFSM(this);
                fsm.hasAi = hasAi;
                fsm.change(MonsterFSMStandState.STATE_NAME);
            }
            else if (raw.raw.appear_battle_trigger_mode == MonsterAppearTriggerMode.MOVE_TOUCH)
            {// 主角走到触发范围后开始战斗
                fsm = new MonsterFSM(this);
                fsm.hasAi = hasAi;
                fsm.change(MonsterFSMStandState.STATE_NAME);
            }
            else 
            {
                Debug.Log("appera_battle_trigger_mode:" + raw.raw.appear_battle_trigger_mode + "," + transform.name);
            }
		}else{
            // Edit mode always gets an FSM with AI off.
            fsm = new MonsterFSM(this);
            fsm.hasAi = false;
            fsm.change(MonsterFSMStandState.STATE_NAME);
        }
	}

	//翻转皮肤到怪物的
	void reverseSkin()
	{
		// Replaces the shader on every mesh and skinned mesh renderer; reading material gives each
		// renderer its own material instance.
		MeshRenderer[] rs = transform.GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer r in rs){
			r.material.shader = Shader.Find("Toon/Basic");
		}
		
		SkinnedMeshRenderer[] rs1 = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer r in rs1){
			r.material.shader = Shader.Find("Toon/Basic");
		}
	}

    public override void afterDie()
    {
        // Destroys the object at once at the end of actionDie, after the die clip wait when one is
        // played.
        DestroyImmediate(this.gameObject);
    }

    /// <summary>
    /// 播放受击动画
    /// </summary>
    public void playHurt()
    {
        if (anim.GetClip("hurt") != null)
        {
            anim.Play("hurt");
        }
    }

    /// <summary>
    /// 是否处于受击动画中
    /// </summary>
    /// <returns></returns>
    public bool isPlayHurt()
    {
        return anim.IsPlaying("hurt");
    }

    public override void damage(int dmg, GameObject playerAttacker){
        if(hp <= 0){
            return;
        }
        if (raw == null)
        {
            // A monster without a spawn record takes 1 damage per hit, whatever dmg was.
            dmg = 1;
        }

        playSound("hit", false);


        // base.damage only reaches damageOnly; the combo and state checks below run after hp is
        // lowered.
        base.damage(dmg, playerAttacker);

        
        if (HpPanel.instance != null)
        {
            HpPanel.instance.updateTargetHp(this);
        }
        
        if (ComboPanel.instance != null)
        {
            ComboPanel.instance.combo++;
            ComboPanel.instance.updateData();
        }


        if (hp > 0) //怪物受击
        {
            // 延迟启动战斗
            if (raw != null && raw.raw.appear_battle_trigger_mode == MonsterAppearTriggerMode.SEE_OR_BORE && fsm == null)
            {
                fsm = new MonsterFSM(this);
                fsm.hasAi = hasAi;
                 fsm.change(MonsterFSMStandState.STATE_NAME);
            }
        }
        else //怪物死亡
        {
            // Time alive is measured from the create_time set in Start.
            if (Zone.instance != null)
            {
                Zone.total_monster_exist_time += Time.time - create_time;
                Zone.instance.onMonsterDead(this);
            }

        }
    }

	public override bool canBeHurtBack()
	{
		return true;
	}
}
