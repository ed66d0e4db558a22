/*
 * Moves the object by a fixed offset, either at once or spread evenly over duration seconds after
 * an optional delay, then can notify a receiver and remove itself. In the timed branch each step
 * is scaled by the controller's hitSpeed, which HitSpeedAction sets, so a hit slowdown also slows
 * the move. That branch also keeps x inside the region bounds from WatchPlayerBehaviour.
 */
using UnityEngine;

public class MoveAction : MonoBehaviour
{
    public float offset_x;
    public float offset_y;
    public float offset_z;
    public float delay;
    public float duration;

    protected bool enabled = false;
    protected float start_time = 0.0f;
    protected float x_det;
    protected float y_det;
    protected float z_det;
    /// <summary>
    /// Movement still left to apply; the move finishes when this reaches zero.
    /// </summary>
    protected Vector3 offset = Vector3.zero;

    public bool auto_destroyed = true;
    public string callWhenFinished = string.Empty;
    public GameObject eventReceiver;
    public BaseControl cntl;

    private void Start()
    {

    }

    private void Update()
    {
        if (enabled == true && Time.time > start_time)
        {
            if (duration == 0)
            {
                transform.position += new Vector3(offset_x, offset_y, offset_z);
            }
            else
            {
                // With hitSpeed 0.5 and a 0.02 s frame, the step covers 0.01 s of movement.
                float t = Time.deltaTime;
                if(cntl != null)
                {
                    t *= cntl.hitSpeed;
                }
                float x = x_det * t;
                float y = y_det * t;
                float z = z_det * t;

                // Clamping each step to the remainder makes the last step land each axis on
                // exactly zero, which the equality check below needs. For example, offset_x 1 over
                // 0.5 s moves 2 per second, 0.2 per 0.1 s frame, and the final step takes whatever
                // is left.
                if (Mathf.Abs(x) > Mathf.Abs(offset.x))
                {
                    x = offset.x;
                }
                if (Mathf.Abs(y) > Mathf.Abs(offset.y))
                {
                    y = offset.y;
                }
                if (Mathf.Abs(z) > Mathf.Abs(offset.z))
                {
                    z = offset.z;
                }

                // The remainder drops by the full step even when the region clamp below stops the
                // object short, so the move still ends on time.
                offset.x -= x;
                offset.y -= y;
                offset.z -= z;

                Vector3 pos = transform.position + new Vector3(x, y, z);
                if(pos.x <= WatchPlayerBehaviour.getLeftRegionX())
                {
                    pos.x = WatchPlayerBehaviour.getLeftRegionX();
                }
                else if (pos.x >= WatchPlayerBehaviour.getRightRegionX())
                {
                    pos.x = WatchPlayerBehaviour.getRightRegionX();
                }
                transform.position = pos;
            }
            // On a first run with duration 0, enable leaves offset at zero, so the single jump
            // above ends the move in the same frame.
            if (offset == Vector3.zero)
            {
                enabled = false;
                if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                {
                    eventReceiver.SendMessage(callWhenFinished);
                }

                if (auto_destroyed)
                {
                    Destroy(this);
                }
            }
        }
    }

    public void enable()
    {
        // Without a delay, start_time keeps its value (0 on a first run), so the move begins on
        // the next frame where Time.time is strictly later.
        if (delay > 0)
        {
            start_time = Time.time + delay;
        }

        if (duration > 0)
        {
            offset = new Vector3(offset_x, offset_y, offset_z);

            x_det = offset.x / duration;
            y_det = offset.y / duration;
            z_det = offset.z / duration;
        }

        enabled = true;
    }
}
