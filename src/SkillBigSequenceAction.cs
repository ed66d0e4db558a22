using UnityEngine;
using System.Collections.Generic;
using Schemas;

/// <summary>
/// Runs a queue of skills one after another, starting the next only when the current
/// SkillSequenceAction component is gone.
/// </summary>
public class SkillBigSequenceAction : MonoBehaviour {


	public List<string> skill_id_list = new List<string>();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// When the list is empty this component removes itself in the same frame.
		if( GetComponent<SkillSequenceAction>() == null && !useNext() ){
				DestroyImmediate(this);
				return ;
		}
		
	}
	
	public void enable()
	{
		useNext();
	}
	
	private bool useNext()
	{
		if(skill_id_list.Count == 0)
			return false;
		
		string skill_id = skill_id_list[0];
		SkillConfigSkillsLvConfig skill_data = SkillDataConfig.getInstance().findBySkillId(skill_id,1);
		
		
		// Removed before building the sequence so a skill is never started twice.
		skill_id_list.RemoveAt(0);
		
		List<SkillTemplate>list = new List<SkillTemplate>();
		for(int i = 0 ; i < skill_data.continuousSkill.Length ; i++)
		{
			//find skill template
			SkillTemplate tmpl = SkillConfig.findSkill(skill_data.continuousSkill[i].resourceId);
			
			if(tmpl == null)
				continue;
				
			list.Add( tmpl );
		}
		// A skill with no step that resolves to a template is skipped for the next one.
		if(list.Count == 0)
			return useNext();
		
			//create action
			SkillSequenceAction sequenceAction = gameObject.AddComponent<SkillSequenceAction>();
			sequenceAction.atoms = new List<SkillAtomTemplate>(list[0].atoms);
			sequenceAction.steps = list.ToArray();
			sequenceAction.step = 0;
			sequenceAction.key = string.Empty;
			sequenceAction.skill_id = skill_id;
			// Lets the sequence advance through its steps by itself.
			sequenceAction.autoUseNext = true;
			sequenceAction.enable();
		
		return true;
	}
	
}
