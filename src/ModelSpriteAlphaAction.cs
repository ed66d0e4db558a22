/*
 * Fades the material alpha of the first SkinnedMeshRenderer on this object or its children
 * linearly toward to over duration seconds. It switches the shader to Transparent/Diffuse so the
 * alpha shows. enable assigns the renderer that Update uses, so it must run before Update.
 */
using UnityEngine;

public class ModelSpriteAlphaAction : MonoBehaviour
{
    public float to;
    public float duration;
	
	protected float det_speed;

    SkinnedMeshRenderer sr;

	private void Start ()
    {
        
	}

    public void enable()
    {
        sr = GetComponentInChildren<SkinnedMeshRenderer>();
        sr.material.shader = Shader.Find("Transparent/Diffuse");

        float src_alpha = sr.material.color.a;
        // Positive when fading out: an alpha of 1 fading to 0 over 2 s gives 0.5 per second.
        det_speed = (src_alpha - to) / duration;
    }
	
	private void Update ()
    {
        Color c = sr.material.color;
        c.a -= det_speed * Time.deltaTime;
        // Once alpha passes to in the direction of travel, it is pinned there and the rate is set
        // to 0, so later frames leave it unchanged.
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
        sr.material.color = c;
	}
}
