/*
 * Defines CopyBean, a plain holder for an id string and a times count with getters and setters,
 * and a panel that, five seconds after activation, loads LoginScene through Invoke; its
 * deactivation adds nothing to the base behavior.
 */
using UnityEngine;
using Schemas;

public class CopyBean
{
    private string id;
    private int times;
    public CopyBean(){}

    public void setId(string id){
        this.id =id;
    }

    public string getId(){
        return id;
    }

    public void setTimes(int times){
        this.times = times;
    }

    public int getTimes(){
        return times;
    }
}
public class CopyFinishAllPanel : PanelBase
{


	// Use this for initialization
	void Start()
	{


	}
	
	// Update is called once per frame
	void Update()
	{

	}

    public override void activePanel()
    {
        base.activePanel();
        Invoke("finish", 5f);
    }

    public override void deactivePanel()
    {
        base.deactivePanel();
    }

    void finish()
    {

            Application.LoadLevel("LoginScene");

    }
}
