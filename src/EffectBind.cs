using UnityEngine;

/// <summary>
/// A data-only component that holds bindRoot and has no behaviour of its own.
/// </summary>
public class EffectBind : MonoBehaviour {
	public string bindRoot=string.Empty;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
