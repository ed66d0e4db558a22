using UnityEngine;

public class DelayDestroyObjectAction : MonoBehaviour {
	public float duration=0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void enable()
	{
		// Nothing happens until enable is called; duration is counted in seconds from that call.
		Invoke("action",duration);
	}

	void action()
	{
		Destroy(gameObject);
	}
}
