using UnityEngine;

/// <summary>
/// rpg object tool base.
/// </summary>
[ExecuteInEditMode]
public class RpgObjectToolBase : MonoBehaviour
{
	
	public string activeEvent = string.Empty;
	public RpgObjectType type = RpgObjectType.Trigger;
	
	public RuntimeAnimatorController normalAnimatorCntl;
	public RuntimeAnimatorController activeAnimatorCntl;
	
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
