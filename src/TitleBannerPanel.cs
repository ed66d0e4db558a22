/*
 * Head banner showing the owner's player name and a slider. It tracks the owner through the
 * main-to-UI camera projection, but does nothing on any frame where the owner has no collider. On
 * the first tracked frame it fixes the height, reads player_name from the owner's BaseControl and
 * colours the title.
 */
using UnityEngine;

public class TitleBannerPanel : MonoBehaviour {
	public Transform owner;
	protected bool inited = false;
	
	protected string title = string.Empty;

	protected float size_y = 2.0f;

	void Start () {
	}

	void Update () {
		
		if (owner == null) {
			return;
		}
		
		var box = owner.gameObject.transform.collider;
		var pos = owner.gameObject.transform.position;
		
		if (box == null) {
			return;
		}
		
		if (!inited) {
			inited = true;
			if (box != null) {
				this.size_y = box.bounds.size.y;
			}

			// A zero-height collider falls back to 1.8.
			if (this.size_y == 0) {
				this.size_y = 1.8f;
			}

			var control = owner.GetComponent<BaseControl>();
			if (control != null) {
				title = control.player_name;
				updateTitle();
			}
		}
		
		Vector3 t1 = new Vector3(pos.x, pos.y + size_y, pos.z); 
		
		GameObject ui_camera = UIContainer.getInstance().transform.Find("Camera").gameObject;
		
		Vector3 headPos = UnityEngine.Camera.main.WorldToViewportPoint(t1);
		headPos = ui_camera.GetComponent<UnityEngine.Camera>().ViewportToWorldPoint(headPos);
		
		headPos.z = 0;
		
		transform.position = headPos;
		
	}

	public void updateData(int min, int max) {
		// Slider fill is min over max, e.g. 30 and 120 give 0.25.
		float ratio = (float)min / max;
		PanelBase.setSliderProgress(transform, "Slider", ratio);
	}

	/// <summary>
	/// Expects owner to carry a BaseControl; Update only calls this after checking that. The
	/// GetType comparison matches PlayerControl exactly, so subclasses keep the existing colour.
	/// </summary>
	public void updateTitle() {
		PanelBase.setLabelText(transform,"Label", title);

		var control = owner.GetComponent<BaseControl>();
		// Only PlayerControl owners are coloured, red for the attacker (player 1) and blue for everyone else;
		// other owners keep the label's existing colour.
		if(control.GetType() == typeof(PlayerControl)) {
			PlayerControl player = control as PlayerControl;
			if(player.playerType == GamePlayerType.P1) {
				transform.Find("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.1f, 0.1f, 1.0f);
			}else{
				transform.Find("Label").GetComponent<UILabel>().color = new Color(0.1f, 0.1f, 0.9f, 1.0f);
			}
		}
	}
}
