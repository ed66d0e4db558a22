using UnityEngine;
using System.Collections;

public class ArenaCountPanel : PanelBase
{
    public static ArenaCountPanel instance = null;

    void Start()
    {
        
    }

    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void activePanel()
    {
        base.activePanel();

        // Runs on the container: closing another panel switches this one off and on, which would stop its own coroutines.
        UIContainer.getInstance().StartCoroutine(action());
    }

    public override void deactivePanel()
    {
        base.deactivePanel();
    }

    /// <summary>
    /// Shows 3, 2, 1, then "fight", one second each, then hides this panel, about four seconds in
    /// all.
    /// </summary>
    IEnumerator action()
    {
        TweenAlpha tween = transform.Find("Tips").gameObject.AddComponent<TweenAlpha>();
        tween.from = 0;
        tween.to = 1;
        tween.duration  = 0.7f;

        for (int i = 3; i >= 1; i--)
        {
            setSpriteName("Tips", i.ToString());
            // The same fade restarts for each sprite, so it fades in over 0.7 s of its 1 s slot.
            tween.ResetToBeginning();
            tween.enabled = true;
            yield return new WaitForSeconds(1f);
        }

        setSpriteName("Tips", "fight");
        tween.ResetToBeginning();
        tween.enabled = true;
        yield return new WaitForSeconds(1f);

        UIContainer.getInstance().activePanel(transform.name, false);
        

    }
}
