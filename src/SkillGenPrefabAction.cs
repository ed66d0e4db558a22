using UnityEngine;

/// <summary>
/// Spawns an effect prefab once and removes itself at once; the load callback may run later.
/// </summary>
public class SkillGenPrefabAction : BaseSkillAction {
	
	//预设名称目前独支持一种类型
	public string prefab_name = string.Empty;
	public Vector3 scale = Vector3.one;
	public Vector3 eular = Vector3.zero;
	public bool attach_owner;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnDestroy()
	{

	}
	
	//初始化
	public override bool init()
	{
		base.init();
		
		prefab_name = (string)dictParams["prefab_name"] ;
		scale = (Vector3)dictParams["scale"] ;
		eular = (Vector3)dictParams["eular"] ;
		if( dictParams.ContainsKey("attach_owner") ){
			attach_owner = (bool)dictParams["attach_owner"];
		}
		//预加载执行效果
		ResourceHelper.Instantiate("effect/"+prefab_name , "effect/"+prefab_name , (string name , Object res) => {
			GameObject go = Instantiate(res) as GameObject;
			if( attach_owner ){
				// An attached effect follows the caster and is added to the sequence's effects, so
				// a SkillSequenceAction must be on the owner. This action is gone by now, so the
				// owner is asked.
				go.transform.parent = cntl.transform;
				go.transform.localPosition = Vector3.zero;
				// Tilt 15 degrees by facing; detached effects are also turned 180 degrees when
				// facing left.
				if( owner.transform.Find("body").localScale.x == -1f ){
					go.transform.localEulerAngles = new Vector3( eular.x - 15.0f ,eular.y , eular.z );
				}else{
					go.transform.localEulerAngles = new Vector3( eular.x + 15.0f ,eular.y , eular.z );
				}
				owner.GetComponent<SkillSequenceAction>().effects.Add(go);
			}else{
				go.transform.localPosition = cntl.transform.localPosition;
				if( owner.transform.Find("body").localScale.x == -1f ){
					go.transform.localEulerAngles = new Vector3( eular.x - 15.0f ,eular.y + 180f , eular.z );
				}else{
					go.transform.localEulerAngles = new Vector3( eular.x + 15.0f ,eular.y , eular.z );
				}
				go.transform.localScale = scale;
			}
			
			DelayDestroyObjectAction delayAction = go.AddComponent<DelayDestroyObjectAction>();
			// Every spawned effect is removed after 5 seconds.
			delayAction.duration = 5f;
			delayAction.enable();
			
		} , true , false );
			
		//销毁自己
		DestroyImmediate(this);
		return true;
	}
}
