/*
 * On Start, resolves a type from typeName, or from this GameObject's name when typeName is empty,
 * and adds it as a component. If that component is a PanelBase it is activated directly, without
 * going through UIContainer.
 */
using UnityEngine;

public class UIReflectionHandler : MonoBehaviour {
	public string typeName = string.Empty;

	void Start () {
		if(string.IsNullOrEmpty(typeName)) {
			typeName = this.transform.name;
		}
		System.Type type = System.Type.GetType(typeName);

		PanelBase panel = gameObject.AddComponent(type) as PanelBase;
		if(panel != null) {
			panel.activePanel();
		}
	}
	
	void Update () {
	}
}
