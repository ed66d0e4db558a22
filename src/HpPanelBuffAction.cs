using UnityEngine;
using Schemas;

public class HpPanelBuffAction : MonoBehaviour {


    public int idx;
    public AttrBuff buff;
    public int elapse=0;

	// Use this for initialization
	void Start () {

        // Counts down from the buff duration, with fractions cut off; a 5.9 duration shows 4
        // first.
        elapse =(int)buff.duration;
        InvokeRepeating("action", 1f, 1f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    void action()
    {
        elapse -= 1;
        // The label stops at 0 but the repeat keeps running, so elapse keeps going negative
        // without showing.
        if (elapse >= 0)
        {
            PanelBase.setLabelText(transform, "Label", elapse.ToString() + "秒");
        }
    }
}
