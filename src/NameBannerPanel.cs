/*
 * Name label that tracks a point above its owner every frame, using the same main-to-UI camera
 * projection as the other banners. updateData replaces the Label text.
 */
using UnityEngine;

public class NameBannerPanel : MonoBehaviour {
	public Transform owner;
	protected bool inited = false;
	protected float size_y = 2.0f;

	void Start () {
	}

	void Update () {
		if (owner == null) {
			return;
		}
		
		var box = owner.gameObject.transform.collider;
		var pos = owner.gameObject.transform.position;
		
		// The collider height is read once; later size changes are ignored, and with no collider
		// the 2.0 default is used.
		if (!inited) {
			inited = true;
			if (box != null) {
				this.size_y = box.bounds.size.y;
			}
		}
		
		Vector3 t1 = new Vector3(pos.x, pos.y + size_y, pos.z); 
		
		GameObject ui_camera = UIContainer.getInstance().transform.Find("Camera").gameObject;
		
		Vector3 headPos = UnityEngine.Camera.main.WorldToViewportPoint(t1);
		headPos = ui_camera.GetComponent<UnityEngine.Camera>().ViewportToWorldPoint(headPos);
		
		headPos.z = 0;
		
		transform.position = headPos;
		
	}

	public void updateData(string text) {
		PanelBase.setLabelText (transform, "Label", text);
	}
}
