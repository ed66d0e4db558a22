/*
 * Moves the object's position by a fixed offset, either at once or evenly over duration seconds
 * after an optional delay, then can send callWhenFinished to eventReceiver and remove itself. It
 * uses the same remainder scheme as MoveAction, but with unscaled frame time and no region bounds.
 */
using UnityEngine;

public class UIMoveAction : MonoBehaviour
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
    /// Remaining movement; reaching zero ends the move.
    /// </summary>
    protected Vector3 offset = Vector3.zero;

    public bool auto_destroyed = true;
    public string callWhenFinished = string.Empty;
    public GameObject eventReceiver;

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
                // Example: offset_y 100 over 0.5 s moves 200 per second, or 20 per 0.1 s frame.
                float x = x_det * Time.deltaTime;
                float y = y_det * Time.deltaTime;
                float z = z_det * Time.deltaTime;

                // Clamping to the remainder lets each axis reach exactly zero for the check below.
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

                offset.x -= x;
                offset.y -= y;
                offset.z -= z;

                transform.position += new Vector3(x, y, z);
            }
            // On a first run with duration 0, offset is still zero, so the single jump ends the
            // move in the same frame.
            if (offset == Vector3.zero)
            {
                enabled = false;
                // The method is called by name through SendMessage, and only when both a receiver
                // and a method name are set.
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
        if (delay > 0)
        {
            // Without a delay, start_time keeps its value, so the move begins on the next frame
            // where Time.time is strictly later.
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
