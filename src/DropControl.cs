/*
 * A pickup on the ground that polls every 0.5 seconds for a living player within 2 units. It then
 * moves its body child under that player, tweens it up to the player and applies hp, mp or gold.
 * onFinished runs from the tween's finish callback or from a 1 second fallback, whichever comes
 * first. It hides the sprite, plays a pickup effect and destroys the drop.
 */
using System;
using UnityEngine;
using Schemas;

public class DropControl : MonoBehaviour
{
	/// <summary>
	/// The body child, kept after it is moved under the player so that onFinished can still reach
	/// it.
	/// </summary>
	private Transform item;

    /// <summary>
    /// 掉落属性
    /// </summary>
    public int hp_added;
    public int mp_added;
    public int gold_added;

    /// <summary>
    /// Guards onFinished, which both the tween callback and the Invoke fallback can call.
    /// </summary>
    protected bool finished = false;

    // Use this for initialization
    void Start()
    {
        InvokeRepeating("checkNear", 0.5f, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void moveToTarget(PlayerControl cntl)
    {
        Transform itemobj = transform.Find("body");
        item = itemobj;
        // Reparenting takes body out of this object, so destroying the drop in onFinished leaves
        // the body to its own delayed removal.
        itemobj.transform.parent = cntl.transform;

        TweenPosition tp = itemobj.GetComponent<TweenPosition>();
        tp.from = itemobj.localPosition;
        tp.to = new Vector3(0, 0.7f, 0);
        tp.eventReceiver = this.gameObject;
        tp.style = UITweener.Style.Once;
        tp.callWhenFinished = "onFinished";
        tp.duration = 0.8f;
        tp.enabled = true;
        // Only the first positive field, checked in the order hp, mp, gold, is applied.
        if (hp_added > 0)
        {
            cntl.addHp(hp_added);
        }
        else if (mp_added > 0)
        {
            cntl.addMp(mp_added);
        }
        else if (gold_added > 0 && gold_added <= 100 && Bag.gold < 100000000)
        {
            Bag.gold += gold_added;
            HpPanel.instance.updateGold();
            Config.saveFile();
            Zone.gold += gold_added;
            ResourceHelper.Instantiate("panel/GoldPanel", "panel/GoldPanel", delegate(string name, UnityEngine.Object res)
            {
                GameObject droppanelObj = PanelBase.addGameObjectToParent(HUDPanel.instance.transform, res, "GoldPanel");
                PanelBase.setLabelText(droppanelObj.transform, "Label", "+金币:" + gold_added);
                droppanelObj.AddComponent<GoldPanel>();
            }, true, false);
        }

        Invoke("onFinished", 1.0f);
    }

    void onFinished()
    {
        if (finished)
        {
            return;
        }
        // 拾起特效
        item.GetComponentInChildren<SpriteRenderer>().enabled = false;
        ResourceHelper.Instantiate("effect/yaoping", "effect/yaoping", delegate(string name, UnityEngine.Object res)
        {
            GameObject yaopingObj = (GameObject)GameObject.Instantiate(res);
            yaopingObj.transform.name = "effect";
            yaopingObj.transform.parent = item;
            yaopingObj.transform.localPosition = Vector3.zero;
            yaopingObj.transform.localScale = Vector3.one;
            yaopingObj.transform.localEulerAngles = Vector3.zero;

            // The destroy timer is put on item rather than on the effect, so the body and its
            // child effect go together after 0.6 seconds.
            DelayDestroyObjectAction delayDestroyAction = item.gameObject.AddComponent<DelayDestroyObjectAction>();
            delayDestroyAction.duration = 0.6f;
            delayDestroyAction.enable();
        }, true, false);

        finished = true;
        // Destroy is deferred to the end of the frame, so the next line still runs on a live
        // object.
        Destroy(gameObject);
        item.gameObject.GetComponent<TweenPosition>().enabled = false;
    }

    void checkNear()
    {
        if (Game.playerObject != null && Game.playerObject.GetComponent<PlayerControl>().hp > 0 && Vector3.Distance(transform.position, Game.playerObject.transform.position) <= 2f)
        {
            moveToTarget(Game.playerObject.GetComponent<PlayerControl>());
            // Stops polling so the drop is collected only once, and leaves the onFinished
            // fallback. Player 1 wins if both players are in range.
            CancelInvoke("checkNear");
        }
        else if (Game.player2Object != null && Game.player2Object.GetComponent<PlayerControl>().hp > 0 && Vector3.Distance(transform.position, Game.player2Object.transform.position) <= 2f)
        {
            moveToTarget(Game.player2Object.GetComponent<PlayerControl>());
            CancelInvoke("checkNear");
        }

    }

    void OnDestroy()
    {
    }
}
