/*
 * Moves the object by an offset shaped by an AnimationCurve over duration seconds after an
 * optional delay. Each frame it applies only the change in the curve-scaled offset since the last
 * frame. The total distance is offset times the curve's value at 1, so a curve that ends at 1
 * moves exactly the offset.
 */
using UnityEngine;

public class MoveByAction : MonoBehaviour
{
    public float offset_x;
    public float offset_y;
    public float offset_z;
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
        // With no duration or no curve the action never enables, so Update does nothing.
        if (duration == 0 || curve == null)
        {
            return;
        }

        if (delay > 0)
        {
            start_time = Time.time + delay;
        }

        offset = new Vector3(offset_x, offset_y, offset_z);

        last_det = Vector3.zero;
        time_percent = 0f;

        enabled = true;
    }

    void Update()
    {
        if (enabled == true && Time.time >= start_time)
        {
            time_percent += Time.deltaTime / duration;
            // Capping at exactly 1 lets the equality check below end the move.
            if (time_percent > 1f)
            {
                time_percent = 1f;
            }

            // Example: offset y 2, a linear curve, duration 0.5 and 0.1 s frames give time_percent
            // 0.2 and 0.4 on the first two frames, and 0.4 is added each frame.
            Vector3 det_movement = offset * curve.Evaluate(time_percent);
            transform.position += (det_movement - last_det);
            last_det = det_movement;

            if (time_percent == 1f)
            {
                enabled = false;
                if (auto_destroyed)
                {
                    Destroy(this);
                }
            }
        }
    }
}
