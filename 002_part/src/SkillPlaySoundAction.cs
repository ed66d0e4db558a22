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
		// Plays only when a sound name has been set.
		if(!string.IsNullOrEmpty(sound)){
			SoundManager.getInstance().play(this.gameObject,sound,false,false,true,1f,true);
		}
		return true;
	}
}
