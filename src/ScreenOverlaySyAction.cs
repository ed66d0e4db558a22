/*
 * Shows a sprite found at a fixed path under the camera object for duration seconds. While
 * enabled, it mirrors the sprite horizontally every 0.05 s, twenty times a second, by negating its
 * x scale.
 */
using UnityEngine;

public class ScreenOverlaySyAction : MonoBehaviour {

    public float end_ticket;
    public float duration;

	// Use this for initialization
	void Start () {
	
	}

    void Update()
    {
        // Until enable runs, end_ticket is 0, so the sprite is hidden every frame; after
        // end_ticket it is hidden again on each frame.
        if (Time.time >= end_ticket)
        {
            GameObject sy = GameObject.Find("CameraObject/Sy/sy");
            SpriteRenderer sr = sy.GetComponent<SpriteRenderer>();
            sr.renderer.enabled = false;
        }
    }

    void action()
    {
        GameObject sy = GameObject.Find("CameraObject/Sy/sy");
        // Negating the x scale mirrors the sprite, and a second call restores it.
        sy.transform.localScale = new Vector3(-sy.transform.localScale.x, sy.transform.localScale.y, sy.transform.localScale.z);
    }
	
    public void enable()
    {
        end_ticket = Time.time + duration;

        GameObject sy = GameObject.Find("CameraObject/Sy/sy");
        SpriteRenderer sr = sy.GetComponent<SpriteRenderer>();
        sr.renderer.enabled = true;

        // One flip at a time: a second enable restarts it rather than adding another.
        CancelInvoke("action");
        InvokeRepeating("action", 0.05f, 0.05f);
    }
}
