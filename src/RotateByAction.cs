/*
 * Rotates the object's Euler angles by an offset shaped by an AnimationCurve over duration seconds
 * after an optional delay. Each frame it adds only the change since the last frame, so the total
 * turn is offset times the curve's value at 1. At the end a y angle within 0.1 of 0 is snapped to
 * 0.
 */
using UnityEngine;

public class RotateByAction : MonoBehaviour
{
    public float offset_eular_x;
    public float offset_eular_y;
    public float offset_eular_z;
    public float delay;
    public float duration;
    public AnimationCurve curve;

    protected bool enabled = false;
    protected float start_time = 0.0f;
    protected float time_percent = 0f;

    protected Vector3 offset = Vector3.zero;
    protected Vector3 last_det = Vector3.zero;

    public bool auto_destroyed = true;

    void Start()
    {
		
	}

    public void enable()
    {
        // With no duration or no curve the action never enables, and Update does nothing.
        if(duration == 0 || curve == null)
        {
            return;
        }

        if(delay > 0)
        {
            start_time = Time.time + delay;
        }

        offset = new Vector3(offset_eular_x, offset_eular_y, offset_eular_z);

        last_det = Vector3.zero;
        time_percent = 0f;

        enabled = true;
    }

    void Update()
    {
        if(enabled == true && Time.time >= start_time)
        {
            // Example: a duration of 2 and a 0.5 s frame add 0.25; the cap at 1 lets the equality
            // check below end the turn.
            time_percent += Time.deltaTime / duration;
            if(time_percent > 1f)
            {
                time_percent = 1f;
            }

            Vector3 det_movement = offset * curve.Evaluate(time_percent);
            // Applying only the difference from last_det keeps the total applied equal to offset
            // times the current curve value.
            transform.eulerAngles += (det_movement - last_det);
            last_det = det_movement;

            if(time_percent == 1f)
            {
                enabled = false;

                if(Mathf.Abs(transform.eulerAngles.y) <= 0.1f)
                {
                    transform.eulerAngles = new Vector3(transform.eulerAngles.x, 0f, transform.eulerAngles.z);
                }

                if(auto_destroyed)
                {
                    Destroy(this);
                }
            }
        }
    }
}
