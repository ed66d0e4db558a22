/*
 * Moves the object each frame at moveSpeed, scaled per axis by its local scale. While
 * collider_check is set, it periodically tests a box of size collider_range around itself against
 * the targets found for source. Each hit goes to collider_trigger; a single-hit effect destroys
 * itself once the trigger returns true, while a multi-hit effect keeps going.
 */
using UnityEngine;

public class EffectMove : MonoBehaviour {
	public bool collider_check=false;
	public onEffectMoveColliderTrigger collider_trigger;
	public Vector3 collider_range = Vector3.zero;
	public BaseControl source;
	public bool ismulti_attack=false;
	public float multi_attack=0;
	public Vector3 moveSpeed = Vector3.zero;
	public float det_time = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The speed is in units per second: with moveSpeed.x 5, scale.x -1 and a 0.02 s frame, x
		// drops by 0.1.
		transform.position = new Vector3(transform.position.x + moveSpeed.x * Time.deltaTime * transform.localScale.x,
		                                 transform.position.y + moveSpeed.y * Time.deltaTime * transform.localScale.y,
		                                 transform.position.z + moveSpeed.z * Time.deltaTime * transform.localScale.z);

		if(collider_check) {
			det_time+=Time.deltaTime;
			if(ismulti_attack) {
				if(det_time>=multi_attack) {
					check();
					// Subtracting keeps the leftover time, but at most one check runs per frame.
					det_time -= multi_attack;
				}
			}
			else {
				// Single-hit effects check every 0.02 s and ignore multi_attack.
				if(det_time>=0.02f) {
					check();
					det_time -= 0.02f;
				}
			}
				
		}
	}

	void check()
	{
		GameObject[] objs = BaseSkillAction.findAllTargets(source);
		Bounds range = new Bounds(transform.position,collider_range);
		bool destroy_me = false;
		for(int i=0;i<objs.Length;i++) {
			if(objs[i]==null) continue;
			BaseControl control = objs[i].GetComponent<BaseControl>();
			// Skips missing, dead or unattackable targets.
			if(control==null || control.hp<=0 || !control.canBeAttacked)
				continue;

			Bounds range2 = control.gameObject.collider.bounds;
			if(range2.Intersects(range)) {
				if(collider_trigger!=null) {
					if(collider_trigger(control) && !ismulti_attack) {
						// Nothing after the first accepted hit is checked.
						DestroyImmediate(gameObject);
						return;
					}
				}
			}
		}
	}

	public void enable()
	{
		// Restarts the timer, so the first check comes after a full interval.
		det_time = 0;
	}
}
