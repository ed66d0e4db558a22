/*
 * Skill step that adds a ShakeCameraAction to the main camera's parent, configures it from count,
 * speed and height, and enables it. If a shake component is already there, it is left as it is and
 * no new shake starts. Either way, the step removes itself at once.
 */
using UnityEngine;

public class SkillShakeCameraAction : BaseSkillAction {
	
	public int count =0;
	public float height = 0;
	public float speed = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public override bool init (){
		base.init();
		ShakeCameraAction action = Camera.main.transform.parent.GetComponent<ShakeCameraAction>();
		if(action == null)
		{
			action = Camera.main.transform.parent.gameObject.AddComponent<ShakeCameraAction>();
			action.count = (int)dictParams["count"];
			action.speed = (float)dictParams["speed"];
			action.max_height = (float)dictParams["height"];
			action.enable();
		}
		
		DestroyImmediate(this);
		return true;
	}
}
