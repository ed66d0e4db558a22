/*
 * An NPC with a name banner and an idle animation that polls every 0.5 seconds. A type 3 NPC
 * teleports the players once every present player is within 2 units. talk opens the NPC panel,
 * except for types 1 and 2, which return without doing anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Schemas;

public class NpcControl : MonoBehaviour 
{
	public Animation anim;
	public GameObject bannerPanel;
	public GameObject iconBannerPanel;

    public NpcConfigNpc npc_template;


	// Use this for initialization
	void Start () {


		anim = transform.Find("body").animation;
        if (HUDPanel.instance != null)
        {
            ResourceHelper.Instantiate("panel/NameBannerPanel", "panel/NameBannerPanel", delegate(string name, UnityEngine.Object res)
            {
                bannerPanel = PanelBase.addGameObjectToParent(HUDPanel.instance.transform, res, "NameBannerPanel");
                bannerPanel.AddComponent<NameBannerPanel>().owner = transform;
                // npc_template must be set by the time this callback runs.
                bannerPanel.GetComponent<NameBannerPanel>().updateData(npc_template.name);
            }, true, false);
        }

		if(anim != null && anim.GetClip("idle") != null){
			anim.Play("idle");
		}

        // The poll is never cancelled, so while players stay in range teleportToZoneNextStage is
        // called every 0.5 seconds and returns early once its effect child exists.
        InvokeRepeating("checkNear", 0.5f, 0.5f);
	
	}

    void checkNear()
    {
        if (npc_template.npc_type == 3 /*story_chuansongmen*/)
        {
            // Starts true and is cleared by any present player farther than 2 units away, so with
            // both players present both must be close. With neither present it stays true, and
            // only isCanPause is changed.
            bool isTrigger = true;

            if (Game.playerObject != null && Vector3.Distance(transform.position, Game.playerObject.transform.position) > 2f)
            {
                isTrigger = false;
            }
            if (Game.player2Object != null && Vector3.Distance(transform.position, Game.player2Object.transform.position) > 2f)
            {
                isTrigger = false;
            }

            if (isTrigger == true)
            {
                Zone.isCanPause = false;
                if (Game.playerObject != null)
                {
                    // 传送
                    Game.playerObject.GetComponent<PlayerControl>().teleportToZoneNextStage();
                }
                if (Game.player2Object != null)
                {
                    // 传送
                    Game.player2Object.GetComponent<PlayerControl>().teleportToZoneNextStage();
                }

            }
        }
    }

	void OnDestroy()
	{
		if(bannerPanel != null)
			Destroy(bannerPanel);
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void talk(){
        if (npc_template.npc_type == 1 /*NPC_TYPE_YUCUN*/)
        {
            return;
        }
        // 领取新手礼包
        if (npc_template.npc_type == 2)
        {
            return;
        }

        UIContainer.getInstance().activePanel("NpcPanel", true, false, true, false, false, false);
	}
	
	/// <summary>
	/// Waits in 0.1 second steps while the hit clip plays, then returns to idle.
	/// </summary>
	IEnumerator actionTalk(){

		while(anim.IsPlaying("hit")){
			yield return new WaitForSeconds(0.1f);
		}
		anim.Play("idle");
	}
}
