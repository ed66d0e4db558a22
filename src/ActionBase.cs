/*
 * Overridable sound hook combining the runtime type name with the object's name.
 */
using UnityEngine;

public class ActionBase : MonoBehaviour
{
	
	public virtual void PlaySound ()
	{
		string name = this.GetType ().ToString () + "/" + transform.name;
	}
}
