/*
 * Applies a temporary stat change. enable adds value to atk, cri or defend according to type,
 * registers the buff with the HP panel and schedules close after duration seconds. close
 * unregisters it and destroys the component, and OnDestroy subtracts the same value; other types
 * change no stat.
 */
using UnityEngine;

public class AttrBuff : MonoBehaviour
{
    public PlayerControl cntl;
    public ItemType type;
    public int value;
    public float duration;
    public float elapse;

    void Start ()
    {
      
	}
    private void OnDestroy()
    {
        switch (type)
        {
            case ItemType.Atk:
                cntl.atk -= this.value;
                break;
            case ItemType.Cri:
                cntl.cri -= this.value;
                break;
            case ItemType.Defend:
                cntl.defend -= this.value;
                break;

        }


    }

    void Update()
    {
    }
    /// <summary>
    /// cntl, type, value and duration must be set before this call. Calling it twice adds value
    /// twice, while OnDestroy subtracts it only once.
    /// </summary>
    public void enable()
    {
        switch (type)
        {
            case ItemType.Atk:
                cntl.atk += this.value;
                break;
            case ItemType.Cri:
                cntl.cri += this.value;
                break;
            case ItemType.Defend:
                cntl.defend += this.value;
                break;
         
        }
        this.Invoke("close", this.duration);
        if(HpPanel.instance != null)
        {
            HpPanel.instance.addBuff((int)cntl.playerType, this);
        }        
    }
    void close()
    {
        if(HpPanel.instance != null)
        {
            HpPanel.instance.removeBuff((int)cntl.playerType, this);
        }
        GameObject.DestroyImmediate(this);
    }
}
