/*
 * Runs a skill as a timeline of atoms. enable sorts the current step's atoms by start_time,
 * counted in frames at 30 per second, and sets a deadline. Each Update then adds a BaseSkillAction
 * component, looked up by type name, for every atom whose time has come. Once the atoms are used
 * up and no SkillPlayAnimationAction remains, it advances to the next entry in steps if chaining
 * was asked for, or else hands control back and destroys itself. For a PlayerControl it also gates
 * InputPad.canUseSkill on public_cd. enable must run before the first Update, since it sets cntl.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SkillSequenceAction : MonoBehaviour {

	public List<SkillAtomTemplate> atoms = new List<SkillAtomTemplate>();
	
	public List<GameObject> effects = new List<GameObject>();
	
	public string key = string.Empty;
	
	public string skill_id = string.Empty;
	
	public string next_skill = string.Empty;
		
	public string next_key = string.Empty;
	
	protected BaseControl cntl;
	protected float time = 0;
	protected float max_ticket = 0;
	
	public SkillTemplate [] steps;
	public int step = 0;
	public bool canUseNext = false;
	
	public bool autoUseNext = false;

	public float public_cd = 0;
	// Use this for initialization
	void Start ()
	{
	}

	/// <summary>
	/// Effects registered in effects die with the sequence, and a player's skill input is switched
	/// back on.
	/// </summary>
	void OnDestroy()
	{
		for(int i=0;i<this.effects.Count;i++){
			GameObject.Destroy(this.effects[i]);
		}
		if(cntl.GetType() == typeof(PlayerControl))
		{
			cntl.GetComponent<InputPad>().canUseSkill = true;
		}		
	}
	
	private void nextSkill(){
		// Pre-increments step, so callers check step < steps.Length-1 first. The list is copied,
		// so removing fired atoms leaves the template's list untouched.
		atoms = new List<SkillAtomTemplate>(steps[++step].atoms);
		enable();
	}
	
	public void useNext(){
		canUseNext = true;
		if(cntl.GetType() == typeof(PlayerControl))
		{
			cntl.GetComponent<InputPad>().canUseSkill = false;
		}
	}
	
	public void forceUseNext(){
		BaseSkillAction [] actions = this.GetComponents<BaseSkillAction>();
		for(int i=0;i<actions.Length;i++){
			DestroyImmediate(actions[i]);
		}
		if(step<steps.Length-1){
			nextSkill();
		}
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(atoms.Count == 0){
			if(this.GetComponent<SkillPlayAnimationAction>()==null){
				if(step<steps.Length-1 && (canUseNext || autoUseNext)){
					nextSkill();
				}else{
					cntl.regetControl(true);
					DestroyImmediate(this);
				}
			}
		}else{
			bool time_reached = false;
			while(!time_reached && atoms.Count > 0){
				SkillAtomTemplate atom = atoms[0];
				// A start_time of 45 fires once time reaches 1.5 s. The loop fires every atom that
				// is due in one frame and stops at the first one still ahead, which relies on the
				// sort done in enable.
				if(atom.start_time/30.0f <= time){
						Dictionary<string,object> add_params = new Dictionary<string, object>();
						
						foreach(KeyValuePair<string,object> pair in atom.script_params){
							add_params.Add(pair.Key,pair.Value);
						}
				
						// Each atom gets a fresh copy of its params plus owner, the sequence's
						// transform; the component type is resolved from script_name.
						BaseSkillAction action = this.gameObject.AddComponent(System.Type.GetType(atom.script_name)) as BaseSkillAction;
						add_params.Add("owner",this.transform);
						action.initWithParams(add_params);
						atoms.RemoveAt(0);
				}else{
					time_reached = true;
				}
			}
		}
		time += Time.deltaTime;
		// Once time passes public_cd, a player may use a skill again. A buffered next_skill is
		// sent to InputPad; otherwise a pending useNext request jumps straight to the next step.
		if(cntl.GetType()==typeof(PlayerControl) && time >= public_cd)
		{
			InputPad input_pad = cntl.GetComponent<InputPad>();
			input_pad.canUseSkill = true;
			if(!string.IsNullOrEmpty( next_skill))
			{
				input_pad.actionAttack(next_skill,next_key);
				next_skill = string.Empty;
				next_key = string.Empty;
			}
			else
			{
				if(this.canUseNext)
				{
					forceUseNext();
				}
				this.canUseNext = false;
			}
		}
		// max_ticket is a hard deadline: when it is reached, every remaining action component and
		// the sequence itself are removed, even if an animation is still playing.
		if(time >= max_ticket){
			BaseSkillAction [] actions = this.GetComponents<BaseSkillAction>();
			for(int i=0;i<actions.Length;i++){
				DestroyImmediate(actions[i]);
			}
			DestroyImmediate(this);
			cntl.regetControl(true);
		}
	}
	
	public void enable(){
		time = 0;
		canUseNext = false;
		cntl = GetComponent<BaseControl>();
		
		atoms.Sort(delegate(SkillAtomTemplate x, SkillAtomTemplate y) {return x.start_time.CompareTo(y.start_time);});
		
		// After sorting, the last atom has the latest start: a start_time of 60 gives 2 + 3 = 5
		// seconds. enable needs at least one atom here.
		max_ticket = atoms[atoms.Count-1].start_time / 30.0f + 3;
		
	}
}
