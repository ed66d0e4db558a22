/*
 * Keeps this object over its owner's head each frame. It projects a point above the owner from the
 * main camera into the UI camera's world space.
 */
using UnityEngine;

public class IconBannerPanel : MonoBehaviour {
	public Transform owner;
	protected bool inited = false;
	protected float size_y = 2.0f;

	void Start () {
	}

	public void Update () {
		if (owner == null) {
			return;
		}

		var box = owner.gameObject.transform.collider;
		var pos = owner.gameObject.transform.position;
		
		// The height comes from the owner's collider bounds, measured on the first frame only;
		// with no collider it stays at 2.0.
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
}
