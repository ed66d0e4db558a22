/*
 * Base for appear effects: initWithParams keeps the parameter dictionary and the object's
 * BaseControl, and runs the overridable init only when that control exists, so subclasses can rely
 * on cntl being set.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseAppearBehaviour : MonoBehaviour
{
    protected Dictionary<string, object> dictParams;
    protected BaseControl cntl;
	// Use this for initialization
	void Start ()
	{
	
	}

    public virtual void initWithParams(Dictionary<string, object> dictParams)
    {
        this.dictParams = dictParams;
        cntl = GetComponent<BaseControl>();

        if (cntl != null)
        {
            init();
        }
    }

    public virtual bool init()
    {
        return true;
    }

}
