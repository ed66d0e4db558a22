using UnityEngine;

public class SkillPlaySoundAction : BaseSkillAction {

	public string sound = string.Empty;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public override bool init (){
		base.init();
		sound = (string)dictParams["sound"];
		// Plays only when a sound name has been set.
		if(!string.IsNullOrEmpty(sound)){
			SoundManager.getInstance().play(this.gameObject,sound,false,false,true,1f,true);
		}
		DestroyImmediate(this);
		return true;
	}
}
