/*
 * Drains the owning PlayerControl's angry value by 2 every second and refreshes the HP panel after
 * each tick, while a loaded effect object stays parented under the player. When angry reaches zero
 * it clears isInAngry and removes this component, and OnDestroy then destroys the effect.
 */
using UnityEngine;

public class AngryBuff : MonoBehaviour
{
    public PlayerControl cntl;
    protected GameObject effect; 

	void Start ()
    {
        // The first tick comes after one second and then one comes every second, so cntl must be
        // assigned before Start runs.
        InvokeRepeating("actionChangeAngry", 1.0f, 1.0f);

        ResourceHelper.Instantiate("effect/baoqi", "effect/baoqi", (name, res) =>
        {
            effect = Instantiate(res) as GameObject;
            effect.transform.name = "baoqi";
            effect.transform.parent = this.cntl.transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one;
            effect.transform.localEulerAngles = Vector3.zero;
        }, true, false);
	}

    private void OnDestroy()
    {
        GameObject.DestroyImmediate(this.effect);
    }

    void Update()
    {
    }

    void actionChangeAngry()
    {
        // For example, angry goes 5, 3, 1, then -1, which is clamped to 0 on the third tick and
        // ends the buff.
        cntl.angry -= 2;
        if (cntl.angry <= 0)
        {
            cntl.angry = 0;

            if (HpPanel.instance != null)
            {
                HpPanel.instance.updateOwnerHp();
            }

            cntl.isInAngry = false;
            GameObject.DestroyImmediate(this);

        }
        else
        {
            if (HpPanel.instance != null)
            {
                HpPanel.instance.updateOwnerHp();
            }
        }
    }
}
