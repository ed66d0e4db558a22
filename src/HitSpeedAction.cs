/*
 * Sets an animation speed and the controller's hitSpeed for duration seconds and pauses any
 * SpeedAction on the object, then removes itself and restores old_speed. enable must run before
 * the first Update, because finish_time starts at 0 and would destroy the component at once.
 */
using UnityEngine;

public class HitSpeedAction : MonoBehaviour
{
    public AnimationState animState = null;
    public float speed = 1f;
    public float duration = 0f;
    public float old_speed = 1f;
    public float finish_time = 0f;
    public BaseControl cntl;

    private void Start()
    {

    }

    private void Update()
    {
        if (Time.time >= finish_time)
        {
            DestroyImmediate(this);
        }
    }

    private void OnDestroy()
    {
        // Restores old_speed as stored, 1 by default; enable never reads it from animState.
        animState.speed = old_speed;

        SpeedAction a = GetComponent<SpeedAction>();
        if (a != null)
        {
            a.enabled = true;
        }

        cntl.hitSpeed = old_speed;
    }

    public void enable()
    {
        SpeedAction a = GetComponent<SpeedAction>();
        if(a != null)
        {
            a.enabled = false;
        }

        animState.speed = speed;
        finish_time = Time.time + duration;

        cntl.hitSpeed = speed;
    }
}
