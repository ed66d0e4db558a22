/*
 * Holds the combat state shared by players and monsters: stats, hp and mp, the control and
 * attackable flags, and the HUD banner. Subclasses call init to create the banner and become
 * attackable. A hit goes through damage, which lowers hp and spawns a floating number and a hurt
 * effect. Control passes through lostControl, actionRegetControl and regetControl, which hands off
 * to actionDie once hp is 0. Static helpers turn per-axis offsets and optional curves into
 * self-removing move and rotate components, and computeDamage derives a hit's damage from attacker
 * and target stats.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseControl : MonoBehaviour {
	public string id;

	/// <summary>
	/// Divides the attacker's cri in computeDamage, so a higher-level target is crit less often.
	/// </summary>
	public int level = 1;
	public int hp = 100;
	public int maxhp = 100;
    
    public Animation anim;
    public int mp;
    public int maxmp;
	public int angry;
    public int atk; //攻击力
	public int defend; //防御力
    public int hit; //命中
    public int dodge; //闪避
    public int cri;//暴击

    /// <summary>
    /// Cleared by lostControl, and set again by regetControl while hp is above 0 and by
    /// PlayerControl.revivie.
    /// </summary>
    public bool control = true;

    public GameObject bannerPanel;


    
	public string player_name = string.Empty;
	public bool canMove = true;
	/// <summary>
	/// Stays false until init runs, and is false again once beforeDie runs during actionDie.
	/// </summary>
	public bool canBeAttacked = false;
	public bool isInAngry = false;

	public float hitSpeed = 1.0f;
	public string ready_anim = "ready";

    /// <summary>
    /// 属性改变
    /// </summary>
    public int hp_added;
    /// <summary>
    /// atk_added and def_added are added to atk and defend in computeDamage; hp_added raises the hp
    /// that PlayerControl.revivie sets.
    /// </summary>
    public int atk_added;
    public int def_added;
    public int mp_added;
    public int angry_added;
    public int speed_added;

    

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Finds the first Animation among the children, creates a TitleBannerPanel under the HUD when
	/// there is one, and marks the unit attackable. Subclasses call this through base.init before
	/// they apply their own stats.
	/// </summary>
	public virtual void init(){

        anim = transform.GetComponentInChildren<Animation>();

        // Without a HUD no banner is made and bannerPanel stays null, which the hp refresh in
        // damageOnly checks for.
        if (HUDPanel.instance != null)
        {
            ResourceHelper.Instantiate("panel/TitleBannerPanel", "panel/TitleBannerPanel", (string name, UnityEngine.Object res) =>
            {
                bannerPanel = PanelBase.addGameObjectToParent(HUDPanel.instance.transform, res, "TitleBannerPanel");
                bannerPanel.AddComponent<TitleBannerPanel>().owner = transform;
            }, false, true);
        }
		
		canBeAttacked = true;
	}



	public virtual void damage(int dmg, GameObject  playerAttacker){
        damageOnly(dmg, playerAttacker);
	}

	/// <summary>
	/// Applies dmg with no reduction, clamps hp at 0, then spawns a floating number under the HUD
	/// and a hurt effect under the child named effect. damage forwards here, and subclasses
	/// override damage to add reductions and side effects around it.
	/// </summary>
	public virtual void damageOnly(int dmg, GameObject  playerAttacker){
        // Hits on a dead unit are ignored, so they spawn no number and no effect.
        if (hp <= 0)
        {
            return;
        }


		hp -= dmg;
		// For example, hp 30 taking 50 ends at 0, not -20, which the hp <= 0 checks and
		// regetControl rely on.
		if(hp < 0) hp = 0;

        if (HUDPanel.instance != null)
        {
            ResourceHelper.Instantiate("panel/DamagePanel", "panel/DamagePanel", delegate(string name, UnityEngine.Object res)
            {
                GameObject damagePanelObj = PanelBase.addGameObjectToParent(HUDPanel.instance.transform, res, "DamagePanel");
                // Attacker position minus own position; only the sign of its x is used below to
                // pick the horizontal offset passed to DamagePanel.init.
                Vector3 v = playerAttacker.transform.position - transform.position;


                damagePanelObj.AddComponent<DamagePanel>().owner = transform;

                // Blue by default and kept for a player other than player 1, yellow when this is a
                // MonsterControl, red for player 1.
                Color color = new Color(0, 0, 0.7f);
                if (GetType() == typeof(MonsterControl))
                {
                    color = new Color(0.8f, 0.8f, 0);
                }
                else if (((PlayerControl)this).playerType == GamePlayerType.PT_PLAYER1)
                {
                    color = new Color(0.7f, 0, 0);
                }

                // An attacker on the positive-x side gives an offset of -0.2; any other position
                // gives 0.2.
                if (v.x > 0)
                {
                    damagePanelObj.GetComponent<DamagePanel>().init(dmg, -0.2f, color);
                }
                else
                {
                    damagePanelObj.GetComponent<DamagePanel>().init(dmg, 0.2f, color);
                }
                // hp has already been lowered above, so the banner shows the value after this hit.
                if (bannerPanel != null)
                {
                    bannerPanel.GetComponent<TitleBannerPanel>().updateData(hp, maxhp);
                }

            }, false, true);
        }

        // 受伤效果
        ResourceHelper.Instantiate("effect/hurteffect1", "effect/hurteffect1", (string name, UnityEngine.Object res) =>
        {
            GameObject hurteffectObj = (GameObject )GameObject.Instantiate(res);
            hurteffectObj.transform.name = "effect";
            // Find returns null when there is no child named effect, and the effect is then left
            // at the scene root.
            hurteffectObj.transform.parent = this.transform.Find("effect");
            hurteffectObj.transform.localScale = Vector3.one;
            hurteffectObj.transform.localPosition = Vector3.zero;
            hurteffectObj.transform.localEulerAngles = new Vector3(0, 0, 0);

            DelayDestroyObjectAction delayDestroyAction = hurteffectObj.AddComponent<DelayDestroyObjectAction>();
            delayDestroyAction.duration = 1.5f;
            delayDestroyAction.enable();
        
        }, true, false);
	
	}

	/// <summary>
	/// Only clears control here; PlayerControl also stops its InputPad.
	/// </summary>
	public virtual void lostControl(){
		control = false;
	}

	/// <summary>
	/// Coroutine started with StartCoroutine. It waits delay seconds, then one frame at a time
	/// while the hurt clip plays, so control does not return mid-flinch. It then calls
	/// regetControl, which may start actionDie instead.
	/// </summary>
	public IEnumerator actionRegetControl(float delay, bool need_die_anim = true){
		yield return new WaitForSeconds(delay);
		while(anim.IsPlaying("hurt")) yield return null;
		
		regetControl(need_die_anim);
	}
	
	/// <summary>
	/// A unit at 0 hp does not get control back and runs actionDie with need_die_anim instead. The
	/// method is virtual, so PlayerControl's override also restarts input when the unit is alive.
	/// </summary>
	public virtual void regetControl(bool need_die_anim = true){
		if(hp<=0){
			StartCoroutine(actionDie(need_die_anim));
		}else{
			control = true;
		}
	}

    /// <summary>
    /// Runs inside actionDie after the banner is destroyed and the collider disabled; an override
    /// that skips this base leaves canBeAttacked true.
    /// </summary>
    public virtual void beforeDie()
    {
        canBeAttacked = false;
    }

    /// <summary>
    /// Last step of actionDie, after the 2 second die wait when the die clip is played;
    /// MonsterControl destroys its object here.
    /// </summary>
    public virtual void afterDie()
    {
    }
    
	// hp==0
	public IEnumerator actionDie(bool need_die_anim){

        // Tears down in this order: banner, collider, beforeDie, optional die clip, afterDie. With
        // the collider off before the die clip, the unit is out of physics contacts and queries
        // for the rest of the sequence.
        Destroy(bannerPanel);
		// Requires a Collider on this object; GetComponent returning null would throw here.
		GetComponent<Collider>().enabled = false;
        beforeDie();
		
		if(need_die_anim){
			anim.Play ("die");
            yield return new WaitForSeconds(2f);
		}
        afterDie();
	}

    /// <summary>
    ///  创建无方向的位移
    /// </summary>
    /// <param name="owner"></param>
    public static void createNoDirMoveAction(GameObject owner,  float offset_x, float offset_y, float offset_z, AnimationCurve curve_x, AnimationCurve curve_y, AnimationCurve curve_z, float offset_duration)
    {
        // Adds one component per non-zero axis, each with the same duration and auto_destroyed
        // set, so offsets 1, 0, 2 add two components and zero axes add nothing. Offsets are used
        // as given, with no facing applied.
        if (offset_x != 0)
        {
            // A null curve, or one with no keys, picks MoveAction; otherwise MoveByAction runs
            // with that axis's curve.
            if (curve_x == null || curve_x.length == 0)
            {
                MoveAction moveAction = owner.AddComponent<MoveAction>();
                moveAction.offset_x = offset_x;
                moveAction.duration = offset_duration;
                moveAction.auto_destroyed = true;
                moveAction.enable();
            }
            else
            {
                MoveByAction moveAction = owner.AddComponent<MoveByAction>();
                moveAction.offset_x = offset_x;
                moveAction.duration = offset_duration;
                moveAction.curve = curve_x;
                moveAction.auto_destroyed = true;
                moveAction.enable();
            }
        }
        if (offset_y != 0)
        {
            if (curve_y == null || curve_y.length == 0)
            {
                MoveAction moveAction = owner.AddComponent<MoveAction>();
                moveAction.offset_y = offset_y;
                moveAction.duration = offset_duration;
                moveAction.auto_destroyed = true;
                moveAction.enable();
            }
            else
            {
                MoveByAction moveAction = owner.AddComponent<MoveByAction>();
                moveAction.offset_y = offset_y;
                moveAction.duration = offset_duration;
                moveAction.curve = curve_y;
                moveAction.auto_destroyed = true;
                moveAction.enable();
            }
        }

        if (offset_z != 0)
        {
            if (curve_z == null || curve_z.length == 0)
            {
                MoveAction moveAction = owner.AddComponent<MoveAction>();
                moveAction.offset_z = offset_z;
                moveAction.duration = offset_duration;
                moveAction.auto_destroyed = true;
                moveAction.enable();
            }
            else
            {
                MoveByAction moveAction = owner.AddComponent<MoveByAction>();
                moveAction.offset_z = offset_z;
                moveAction.duration = offset_duration;
                moveAction.curve = curve_z;
                moveAction.auto_destroyed = true;
                moveAction.enable();
            }
        }
    }

    /// <summary>
    ///  创建有方向的位移
    /// </summary>
    /// <param name="owner"></param>
    public static void createMoveAction(GameObject owner, float offset_x, float offset_y, float offset_z, AnimationCurve curve_x, AnimationCurve curve_y, AnimationCurve curve_z, float offset_duration)
    {
        // Same as createNoDirMoveAction, except that the x offset is scaled by the body child's
        // localScale.x so that it follows facing; owner must have a child named body.
        if (offset_x != 0)
        {
            if (curve_x == null || curve_x.length == 0)
            {
                MoveAction moveAction = owner.AddComponent<MoveAction>();

                 // changeOriToLeft sets that scale to -1, so an offset_x of 2 becomes -2 when
                 // facing left and stays 2 when facing right.
                 moveAction.offset_x = offset_x * owner.transform.Find("body").localScale.x;
                moveAction.duration = offset_duration;
                moveAction.auto_destroyed = true;
                moveAction.enable();
            }
            else
            {
                MoveByAction moveAction = owner.AddComponent<MoveByAction>();
                moveAction.offset_x = offset_x * owner.transform.Find("body").localScale.x;
                moveAction.duration = offset_duration;
                moveAction.curve = curve_x;
                moveAction.auto_destroyed = true;
                moveAction.enable();
            }
        }
        if (offset_y != 0)
        {
            if (curve_y == null || curve_y.length == 0)
            {
                MoveAction moveAction = owner.AddComponent<MoveAction>();
                moveAction.offset_y = offset_y;
                moveAction.duration = offset_duration;
                moveAction.auto_destroyed = true;
                moveAction.enable();
            }
            else
            {
                MoveByAction moveAction = owner.AddComponent<MoveByAction>();
                moveAction.offset_y = offset_y;
                moveAction.duration = offset_duration;
                moveAction.curve = curve_y;
                moveAction.auto_destroyed = true;
                moveAction.enable();
            }
        }

        if (offset_z != 0)
        {
            if (curve_z == null || curve_z.length == 0)
            {
                MoveAction moveAction = owner.AddComponent<MoveAction>();
                moveAction.offset_z = offset_z;
                moveAction.duration = offset_duration;
                moveAction.auto_destroyed = true;
                moveAction.enable();
            }
            else
            {
                MoveByAction moveAction = owner.AddComponent<MoveByAction>();
                moveAction.offset_z = offset_z;
                moveAction.duration = offset_duration;
                moveAction.curve = curve_z;
                moveAction.auto_destroyed = true;
                moveAction.enable();
            }
        }
    }

    /// <summary>
    /// 角色旋转
    /// </summary>
    /// <param name="owner"></param>
    public static void createRotateAction(GameObject owner, float offset_eular_x, float offset_eular_y, float offset_eular_z, AnimationCurve curve_eular_x, AnimationCurve curve_eular_y, AnimationCurve curve_eular_z, float offset_duration)
    {
        // Handles per-axis Euler offsets the same way as the move helpers: zero axes are skipped,
        // RotateAction is used without a usable curve and RotateByAction with one.
        if (offset_eular_x != 0)
        {
            if (curve_eular_x == null || curve_eular_x.length == 0)
            {
                RotateAction action = owner.AddComponent<RotateAction>();
                action.offset_eular_x = offset_eular_x;
                action.duration = offset_duration;
                action.auto_destroyed = true;
                action.enable();
            }
            else
            {
                RotateByAction action = owner.AddComponent<RotateByAction>();
                action.offset_eular_x = offset_eular_x;
                action.curve = curve_eular_x;
                action.duration = offset_duration;
                action.auto_destroyed = true;
                action.enable();
            }
        }

        if (offset_eular_y != 0)
        {
            if (curve_eular_y == null || curve_eular_y.length == 0)
            {
                RotateAction action = owner.AddComponent<RotateAction>();
                action.offset_eular_y = offset_eular_y;
                action.duration = offset_duration;
                action.auto_destroyed = true;
                action.enable();
            }
            else
            {
                RotateByAction action = owner.AddComponent<RotateByAction>();
                action.offset_eular_y = offset_eular_y;
                action.curve = curve_eular_y;
                action.duration = offset_duration;
                action.auto_destroyed = true;
                action.enable();
            }
        }

        if (offset_eular_z != 0)
        {
            if (curve_eular_z == null || curve_eular_z.length == 0)
            {
                RotateAction action = owner.AddComponent<RotateAction>();
                action.offset_eular_z = offset_eular_z;
                action.duration = offset_duration;
                action.auto_destroyed = true;
                action.enable();
            }
            else
            {
                RotateByAction action = owner.AddComponent<RotateByAction>();
                action.offset_eular_z = offset_eular_z;
                action.curve = curve_eular_z;
                action.duration = offset_duration;
                action.auto_destroyed = true;
                action.enable();
            }
        }
    }

	/// <summary>
	/// Adds an AudioSource on first use, then hands the sound to SoundManager unless that same clip
	/// is already playing, so repeated calls such as the hit sound on each monster hit do not
	/// restart it.
	/// </summary>
	public void playSound(string sound, bool loop = false){
        // audio is the component's legacy AudioSource shortcut, which is null until one is
        // attached.
        if (audio == null)
        {
            gameObject.AddComponent<AudioSource>();
        }
        if (audio.clip != null && audio.isPlaying && audio.clip.name == sound)
        {
            return;
        }
        SoundManager.getInstance().play(gameObject, sound, loop, false, true, 1f, true);
	}

	/// <summary>
	/// Stops whatever this object's AudioSource is playing; does nothing when no AudioSource has
	/// been added.
	/// </summary>
	public void stopSound(){
		if(audio != null){
			audio.Stop();
		}
	}

	
	// 计算伤害
	public int computeDamage(BaseControl target,string skill_id, out bool isCri){
		// Returns integer damage and reports a crit through isCri, which is reset first. The skill
		// entry is looked up with skill_id and 1, and raw attack minus defence is used when
		// nothing matches.
		isCri = false;

        Schemas.SkillConfigSkillsLvConfig skillConfig = SkillDataConfig.getInstance().findBySkillId(skill_id, 1);
        float dmg = 0;
        if (skillConfig != null)
        {
            // Example: atk 50 plus atk_added 10, damageRatio 1.5, baseDamage 20, target defend 30
            // gives 60 × 1.5 + 20 − 30 = 80.
            dmg = (atk + atk_added) * (float)skillConfig.damageRatio + skillConfig.baseDamage - (target.defend + target.def_added);
        }
        else {
		    // Without a skill entry the same numbers give 60 − 30 = 30.
		    dmg = atk + atk_added - (target.defend + target.def_added);
        }

        float hitRate = 1f;
        // Defence can take the damage down to zero, not below.
        if(dmg < 0) dmg = 0;
        // Float division: cri 20 against a level 4 target gives 20 / 4 / 10 = 0.5.
        // MonsterControl's fixed cri 10 against a level 1 target gives 1.0, so nearly every roll
        // below crits.
        float criRate = (float)cri / target.level / 10f;
        //小于命中 命中
        if (UnityEngine.Random.Range(0f, 1f) > hitRate)
        {
            return 0;
        }
        //小于暴击率 暴击
        if (UnityEngine.Random.Range(0f, 1f) < criRate)
        {
            isCri = true;
            // The crit multiplies after the zero floor, so 80 becomes 120 and a floored 0 stays 0.
            dmg *= 1.5f;
        }

        
		// The cast truncates toward zero, so 7 × 1.5 = 10.5 returns 10.
		return (int)dmg;
	}

    /// <summary>
    /// 回血效果
    /// </summary>
	public virtual void addHp(int val){
		// Healing applies only while alive, so it cannot revive. The cap then keeps hp at or below
		// maxhp: hp 90, maxhp 100, val 30 gives 100.
		if(hp > 0){
			hp += val;
		}
		if(hp > maxhp) hp = maxhp;
	}

    /// <summary>
    /// 回蓝效果
    /// </summary>
    /// <param name="val"></param>
	public virtual void addMp(int val){
		// mp also changes only while hp is above 0, and is capped at maxmp.
		if(hp > 0){
			mp += val;
		}
		if(mp > maxmp) mp = maxmp;
	}

    /// <summary>
    /// 朝左 翻转
    /// </summary>
	public virtual void changeOriToLeft()
	{
		// Mirrors the body child on x and turns the root 180° around y; createMoveAction reads
		// this body scale to flip x offsets.
		transform.Find("body").localScale = new Vector3(-1, 1, 1);
		transform.localEulerAngles = new Vector3(0, 180, 0);
	}

	
	public virtual void changeOriToRight()
	{
		// Restores both the body scale and the root rotation that changeOriToLeft sets.
		transform.Find("body").localScale = new Vector3(1, 1, 1);
		transform.localEulerAngles = Vector3.zero;
	}

    /// <summary>
    /// 是否被受击之后播放延时动作
    /// </summary>
    /// <returns></returns>
	public virtual bool canBeHurtBack()
	{
        // True when nothing is playing, false while a SkillSequenceAction is attached, true
        // otherwise. PlayerControl plays its hurt clip only when this is true, and MonsterControl
        // always returns true.
        if (anim.isPlaying == false )
        {
            return true;
        }
        if (GetComponent<SkillSequenceAction>() != null)
        {
            return false;
        }

        return true;
	}
}
