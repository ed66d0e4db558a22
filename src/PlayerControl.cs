/*
 * A player unit built on BaseControl. init names it 1P or 2P, sets speed to 4, copies stats from
 * its player record with caps from the career config, then attaches InputPad and the Player tag.
 * Hits are cut by 30% while angry and otherwise feed the angry gauge; they also reset the combo
 * and stop input. Recovery, revival and the two-step teleport each start input again. The teleport
 * uses a child named chuansongjinru both as its effect and as the marker that a teleport is under
 * way.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Schemas;

/// <summary>
/// Player 1 or 2. Stats come from Game.player or Game.player2 at init. Input runs through an
/// InputPad that is stopped on hits and on lost control, and restarted on recovery.
/// </summary>
public class PlayerControl : BaseControl
{

	public GamePlayerType playerType = GamePlayerType.PT_PLAYER1;


	public WeaponBehaviour currentWeapon;
    /// <summary>
    /// Filled lazily by activeWeapon from the WeaponBehaviour children.
    /// </summary>
    public List<WeaponBehaviour> weapons = new List<WeaponBehaviour>();
    
    public float speed = 3;


    public float angry_add_ratio = 1.0f;    //怒气随伤害增加而增加的比例


	void Start ()
	{
		init ();
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnDestroy()
	{
		if(bannerPanel != null)
			Destroy(bannerPanel);
	}
    /// <summary>
    /// The first call collects WeaponBehaviour components from children, which skips inactive
    /// objects, so the weapons must be active at that point. Every weapon is then hidden and the
    /// one with a matching id is shown; an id with no match leaves currentWeapon null and the
    /// SetActive line throws.
    /// </summary>
    public void activeWeapon(int id)
    {
        if (weapons.Count == 0)
        {
            weapons.AddRange(GetComponentsInChildren<WeaponBehaviour>());
        }
        for (int i = 0; i < weapons.Count; i++)
        {
            weapons[i].gameObject.SetActive(false);
        }
        currentWeapon = weapons.Find((WeaponBehaviour obj) =>
                                     {
                                         return obj.id == id;
                                     });
        currentWeapon.gameObject.SetActive(true);
    }
	public override void init ()
	{
		base.init ();

       


		if(playerType == GamePlayerType.PT_PLAYER1){
			player_name = "1P";

		}else{
			player_name = "2P";
		}

        // Overrides the field's default of 3.
        speed = 4;

        // Player 2 reads its own record.
        PlayerDetailData record = playerType == GamePlayerType.PT_PLAYER1 ? Game.player : Game.player2;
        // With no record, the inspector or default stats stay in place.
        if (record != null)
        {
            // hp and mp carry over from the record, while maxhp and maxmp come from the career
            // config.
            hp = record.getHp();
            mp = record.getMp();
            defend = record.getDef();
            cri = record.getCrit();
            hit = record.getHitRate();
            dodge = record.getDodge();
            atk = record.getAtk();
            angry = record.getAngry();
            
            InitConfigCareer data = CareerFoundConfigData.getInstance().getCareerConfigByID(record.getVocation());
            if (data != null) {
                // A missing career entry keeps the previous maxhp and maxmp, which default to 100
                // and 0.
                maxhp = data.hp;
                maxmp = data.mpMax;
            }
           
            if(bannerPanel != null){
                bannerPanel.GetComponent<TitleBannerPanel>().updateData(hp, maxhp);
            }
        }

        // Input starts here, and each hit stops it again in damage.
        gameObject.AddComponent<InputPad>().start(this);
        gameObject.tag = "Player";

	}

	public override void lostControl ()
	{
		base.lostControl ();
		
		InputPad pad = GetComponent<InputPad>();
		if(pad != null) pad.stop();
	}

	public override void regetControl (bool need_die_anim)
	{
		// Runs the base first, so a dead player goes to actionDie and the pad stays stopped.
		base.regetControl (need_die_anim);
		
		if(hp>0){
			InputPad pad = gameObject.GetComponent<InputPad>();
			if(pad != null) pad.start(this);

		}
	}

	public override void damage (int dmg, GameObject playerAttacker)
	{

        if (hp <= 0)
        {
            return;
        }

		// 愤怒状态的伤害减免
		if(isInAngry){
            // Rounded up: 10 becomes 7, and 15 becomes 11 (from 10.5).
            dmg = Mathf.CeilToInt(dmg * 0.7f);
		}

        base.damage(dmg, playerAttacker);

		if(!isInAngry){
			// The gain is the share of maxhp lost, times 100, times angry_add_ratio, rounded up
			// and capped at 100: 20 damage against a maxhp of 200 at ratio 1 adds 10. There is no
			// gain while angry.
			angry += Mathf.CeilToInt(dmg * 100 * angry_add_ratio / maxhp);
			if(angry>100) angry = 100;
		}

        // This is the hurt clip that actionRegetControl waits on before giving control back.
        if (canBeHurtBack() && anim.GetClip("hurt") != null)
        {
            anim.Play("hurt");
        }
        
        if (HpPanel.instance != null)
        {
            HpPanel.instance.updateOwnerHp();
        }

        if (ComboPanel.instance != null)
        {
            ComboPanel.instance.combo = 0;
            ComboPanel.instance.updateData();
        }

        // Stops input on every hit that is not ignored; it resumes through regetControl, revivie
        // or the teleport. Requires the InputPad that init adds.
        GetComponent<InputPad>().stop();
		
	}

    /// <summary>
    /// 回血
    /// </summary>
    /// <param name="val"></param>
    public override void addHp(int val)
    {
        base.addHp(val);
        if (HpPanel.instance != null)
        {
            HpPanel.instance.updateOwnerHp();
        }
    }

    /// <summary>
    /// 回蓝
    /// </summary>
    /// <param name="val"></param>
    public override void addMp(int val)
    {
        base.addMp(val);
        if (HpPanel.instance != null)
        {
            HpPanel.instance.updateOwnerHp();
        }
    }

	//复活
	public void revivie(){
        // hp may exceed maxhp here: maxhp 500 with hp_added 50 gives 550, and a later addHp caps
        // it back at maxhp.
        hp = maxhp + hp_added;
        mp = maxmp;
        if (HpPanel.instance != null)
        {
            HpPanel.instance.updateOwnerHp();
        }
        anim.Play("ready");
		// Undoes actionDie, which disabled the collider and, through beforeDie, canBeAttacked.
		GetComponent<Collider>().enabled = true;
		canBeAttacked = true;
		control = true;
        
        gameObject.GetComponent<InputPad>().start(this);

    }

    /// <summary>
    /// 传送到下一个场景
    /// </summary>
    public void teleportToZoneNextStage()
    { 
        // 如果正在传送过程中 则返回
        if (transform.Find("chuansongjinru") != null)
        {
            return;
        }
        // Input stays off for the 1 second until actionTeleportToZoneNextStage runs.
        InputPad pad = gameObject.GetComponent<InputPad>();
        if (pad != null) pad.stop();

        anim.Play("ready");

        ResourceHelper.Instantiate("effect/chuansongjinru", "effect/chuansongjinru", delegate(string name, UnityEngine.Object res)
        {
            GameObject effectObj = (GameObject)GameObject.Instantiate(res);
            // Named plainly, so the checks by name find it.
            effectObj.name = "chuansongjinru";
            effectObj.transform.parent = transform;
            effectObj.transform.localScale = Vector3.one;
            effectObj.transform.localEulerAngles = Vector3.zero;
            effectObj.transform.localPosition = Vector3.zero;
        }, true, false);
        
        SoundManager.getInstance().play(UIContainer.getInstance().gameObject, "MagicDoor", false, false, false, 1f, false);
        // When this runs, the effect is found by name and removed.
        Invoke("actionTeleportToZoneNextStage", 1.0f);

    }

    private void actionTeleportToZoneNextStage()
    {
        Transform effectTrans = transform.Find("chuansongjinru");
        if (effectTrans != null)
        {
            GameObject.Destroy(effectTrans.gameObject);
        }
        InputPad pad = gameObject.GetComponent<InputPad>();
        if (pad != null) pad.start(this);
        
       

        // Both players run this, but only player 1 advances the zone, so the stage changes once.
        if(playerType == GamePlayerType.PT_PLAYER1){
            // 跳转到下一个关卡
            Zone.instance.gotoNextStage();
        }
        
    }

    public static BaseControl findGameObject(int id)
    {
        // Ids other than Game.player's are looked up by object name, so id 7 finds an active
        // object named Player7; the result is null when nothing matches.
        if (Game.player.getId() == id)
        {
            return Game.playerObject.GetComponent<BaseControl>();
        }
        else
        {
            GameObject obj = GameObject.Find("Player" + id);
            if(obj != null)
                return obj.GetComponent<BaseControl>();
        }

        return null;
    }
    /// <summary>
    /// 更改当前蓝量
    /// </summary>
    /// <param name="mp"></param>
    public void changeMp(int mp) {
        // Adds the signed amount without the maxmp cap or the alive check that addMp applies, so a
        // negative value spends mp.
        this.mp += mp;
        if (HpPanel.instance != null)
        {
            HpPanel.instance.updateOwnerHp();
        }
    }
}
