/*
 * Throws cntl's object along a projectile arc. enable takes control from the character, derives
 * the launch velocity from float_speed and float_angle, sets gravity from float_g, and records the
 * start position. Update then places the object on the closed-form curve, clamped to the region's
 * x limits, until y drops below 0. At that point the object lands, plays "fall", and one second
 * later gets its control back while this component removes itself.
 */
using UnityEngine;
using System.Collections;

public class FloatAction : MonoBehaviour {
	public float float_speed=0;
	public float float_angle=0;
	public float float_g=0;
	public BaseControl cntl;
	protected Vector3 g=Vector3.zero;
	protected Vector3 speed=Vector3.zero;
	protected Vector3 orgin_position=Vector3.zero;
	protected Vector3 old_position=Vector3.zero;
	protected bool finished = false;
	private float last_t = 0;
	private float cur_t = 0;

	// Use this for initialization
	void Start () {
	
	}

	IEnumerator actionFall()
	{
		if(cntl.anim.GetClip("fall")!=null)
			cntl.anim.Play("fall");
		yield return new WaitForSeconds(1);
		// Started on cntl, so it keeps running after this component is destroyed on the next line.
		cntl.StartCoroutine(cntl.actionRegetControl(0.5f,false));
		DestroyImmediate(this);
	}
	
	// Update is called once per frame
	void Update () {
		// Stops Update from moving the object while actionFall runs.
		if(finished) return;
		
		cur_t += Time.deltaTime*cntl.hitSpeed;
		float t = cur_t;
		// Gravity is scaled by hitSpeed on top of the scaled time; with speed 10 at 90°, float_g
		// 20 and hitSpeed 1, y = 10t − 10t², landing at t = 1.
		Vector3 vec = orgin_position + speed * t - 0.5f*g*cntl.hitSpeed*t*t;
		
		if( vec.x < WatchPlayerBehaviour.getLeftRegionX() ) {
			vec.x = WatchPlayerBehaviour.getLeftRegionX();
		}
		else if(vec.x > WatchPlayerBehaviour.getRightRegionX()) {
			vec.x = WatchPlayerBehaviour.getRightRegionX();
		}
		
		if(vec.y<0) {
			vec.y = 0;
			cntl.transform.position = vec;
			finished=true;
			StartCoroutine(actionFall());
		}
		else {
			cntl.transform.position = vec;
		}
	}

	public void enable()
	{
		speed = new Vector3(float_speed*Mathf.Cos(Mathf.Deg2Rad*float_angle),
		                    float_speed*Mathf.Sin(Mathf.Deg2Rad*float_angle),
		                    0);
		g.y = float_g;
		cntl.lostControl();
		if(cntl.anim.GetClip("float")!=null) {
			cntl.anim.clip = cntl.anim.GetClip("float");
			cntl.anim.Play("float");
		}
		cur_t = 0;
		last_t=0;
		orgin_position = cntl.transform.position;
		old_position = orgin_position;
	}
}
