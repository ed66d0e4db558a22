/*
 * Fades the SpriteRenderer's alpha linearly toward to over duration seconds. enable fetches the
 * renderer that Update needs, so it must run first.
 */
using UnityEngine;

public class SpriteAlphaAction : MonoBehaviour
{
    public float to;
    public float duration;

    protected float det_speed;

    SpriteRenderer sr;

	void Start () {
	}

    public void enable()
    {
        sr = GetComponent<SpriteRenderer>();

        // Example: an alpha of 1 fading to 0 over 0.5 s loses 2 per second; once alpha passes to,
        // it is pinned there and the rate is zeroed.
        det_speed = (sr.color.a - to) / duration;
    }
	
	void Update () {
        Color c = sr.color;
        c.a -= det_speed * Time.deltaTime;
        if (c.a < to && det_speed > 0)
        {
            c.a = to;
            det_speed = 0;
        }
        else if (c.a > to && det_speed < 0)
        {
            c.a = to;
            det_speed = 0;
        }
		sr.color = c;
	}
}
