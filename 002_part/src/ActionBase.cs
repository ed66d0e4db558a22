using UnityEngine;

public class ActionBase : MonoBehaviour
{
	
	public virtual void PlaySound ()
	{
		System.Type calledType = this.GetType ();
		// The key is the full type name, then a slash, then the object name, e.g.
		// "MyAction/Gate01".
		string name = calledType.ToString () + "/" + transform.name;
	}
}
