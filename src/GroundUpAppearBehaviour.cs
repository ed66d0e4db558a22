/*
 * Raises a spawned monster's "body" child from four units below its rest position, with a random
 * delay and length. It then removes the tween, initializes the MonsterControl and destroys itself.
 */
using UnityEngine;

public class GroundUpAppearBehaviour : BaseAppearBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

    public override bool init()
    {
        base.init();
        
        TweenPosition tween = transform.Find("body").gameObject.AddComponent<TweenPosition>();
        tween.from = new Vector3(0, -4, 0);
        tween.to = Vector3.zero;
        // Delay falls in 0.9–3 s and duration in 1–2 s; e.g. a delay factor of 0.5 gives 1.5 s and
        // a duration factor of 1.5 gives 1.5 s, so onBornFinish fires at 3.5 s.
        tween.delay = 3f * Random.Range(0.3f, 1f);
        tween.duration = 1f * Random.Range(1f, 2f);
        tween.ignoreTimeScale = true;

        tween.enabled = false;
        tween.enabled = true;
        Invoke("onBornFinish", tween.duration + tween.delay + 0.5f);
        return true;
    }

    void onBornFinish()
    {
        Destroy(transform.Find("body").GetComponent<TweenPosition>());

        MonsterControl cntl = GetComponent<MonsterControl>();
        cntl.init();
        if (PausePanel.instance != null)
        {
            // While a PausePanel instance exists, the freshly initialized control starts disabled.
            cntl.enabled = false;
        }

        DestroyImmediate(this);
    }

}
