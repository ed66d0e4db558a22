/*
 * Bounces the object's local y between -max_height and max_height at speed units per second and
 * counts each turn. After count turns it puts y back at 0 and removes itself.
 */
using UnityEngine;

public class ShakeCameraAction : MonoBehaviour {
	public float max_height;
	public int count;
	public float speed;

	protected int current_count = 0;
    protected float current_speed = 0f;

	void Start () {
	}

    public void enable()
    {
        current_speed = speed;
    }
	
	void Update () {
	    Vector3 v = transform.localPosition;
		v.y += current_speed * Time.deltaTime;

        // Example: max_height 0.2, speed 2 and count 3, starting from y 0, go up for 0.1 s, down
        // for 0.2 s and up for 0.2 s, then reset.
        if (current_speed > 0 && v.y >= max_height)
		{
			v.y = max_height;
			current_speed = -speed;
			current_count++;
		}
        else if (current_speed < 0 && v.y <= -max_height)
		{
			v.y = -max_height;
			current_speed = speed;
			current_count++;
		}

		// Before enable, current_speed is 0 and nothing moves, but a count of 0 or less ends the
		// shake on the first frame.
		if(current_count >= count)
        {
            v.y = 0;
			transform.localPosition = v;
			DestroyImmediate(this);
		}
		else
		{
			transform.localPosition = v;
		}	
	}
}
