/*
 * Rotates the object's Euler angles by a fixed offset, either at once or spread evenly over
 * duration seconds after an optional delay, then can remove itself. It uses the same remainder
 * scheme as the move actions, with no time scaling and no bounds. When it finishes it snaps a tiny
 * leftover y angle to 0.
 */
using UnityEngine;

public class RotateAction : MonoBehaviour
{
    public float offset_eular_x;
    public float offset_eular_y;
    public float offset_eular_z;
    public float delay;
    public float duration;

    protected bool enabled = false;
    protected float start_time = 0.0f;
    protected float x_det;
    protected float y_det;
    protected float z_det;
    protected Vector3 offset = Vector3.zero;

    public bool auto_destroyed = true;

    private void Start()
    {

    }

    private void Update()
    {
        if (enabled == true && Time.time > start_time)
        {
            if (duration == 0)
            {
                transform.eulerAngles += new Vector3(offset_eular_x, offset_eular_y, offset_eular_z);
            }
            else
            {
                // Example: 90 degrees about y over 0.5 s gives 180 per second, or 18 per 0.1 s
                // frame.
                float t = Time.deltaTime;
                float x = x_det * t;
                float y = y_det * t;
                float z = z_det * t;

                // Clamping to the remainder makes each axis reach exactly zero, which the equality
                // check below needs to end the rotation.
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

                transform.eulerAngles += new Vector3(x, y, z);
            }
            // On a first run with duration 0, offset is still zero, so the single jump ends the
            // rotation in the same frame.
            if (offset == Vector3.zero)
            {
                // A y angle within 0.1 degrees of 0 is set to exactly 0.
                if(Mathf.Abs(transform.eulerAngles.y) <= 0.1f)
                {
                    transform.eulerAngles = new Vector3(transform.eulerAngles.x, 0f, transform.eulerAngles.z);
                }

                enabled = false;

                if (auto_destroyed)
                {
                    Destroy(this);
                }
            }
        }
    }

    public void enable()
    {
        // Without a delay, start_time keeps its value, so rotation begins on the next frame where
        // Time.time is strictly later.
        if (delay > 0)
        {
            start_time = Time.time + delay;
        }

        if (duration > 0)
        {
            offset = new Vector3(offset_eular_x, offset_eular_y, offset_eular_z);

            x_det = offset.x / duration;
            y_det = offset.y / duration;
            z_det = offset.z / duration;
        }

        enabled = true;
    }
}
