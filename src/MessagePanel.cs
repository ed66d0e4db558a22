/*
 * Modal confirm or cancel dialog configured through statics set before activation: title, optional
 * button captions, hideCancelButton, ori_pos and the two click delegates. The panel is
 * non-persistent, so UIContainer destroys it on close and each dialog is a fresh instance.
 */
using UnityEngine;

public delegate void OnButtonClick();

public class MessagePanel : PanelBase {
	public static MessagePanel instance;
	public static OnButtonClick delegateConfirmButtonClick;
	public static OnButtonClick delegateCancelButtonClick;

	public static string title = string.Empty;
	public static Vector3 ori_pos = Vector3.zero;

	public static string confirmButtonTitle = string.Empty;
	public static string cancelButtonTitle = string.Empty;
	public static bool hideCancelButton = false;

	void Start () {
		transform.localPosition = ori_pos;
	}

	/// <summary>
	/// Start applies ori_pos when the new instance starts.
	/// </summary>
	void Awake () {
		instance = this;
	}

	void Update () {
		// The quit key cancels immediately. The select key plays the confirm sound and confirms
		// 0.3 seconds later.
		if (Game.isQuitKeyUp (false)) {
			cancel();
		} else if(Game.isSelectKeyUp(false)) {
			SoundManager.getInstance().play(UIContainer.getInstance().gameObject, "ui_confirm", false, false, false, 1.0f);
			Invoke("confirm", 0.3f);
		}
	}

	public override void activePanel ()
	{
		base.activePanel ();
		isModel = true;
		isPersisten = false;

		setLabelText ("TitleLabel", title);

		if (!string.IsNullOrEmpty (confirmButtonTitle)) {
			setLabelText ("ConfirmButton/Label", confirmButtonTitle);
		}

		if (!string.IsNullOrEmpty (cancelButtonTitle)) {
			setLabelText ("CancelButton/Label", cancelButtonTitle);
		}

		// Centres the confirm button at x 0, keeps its height and hides cancel.
		if (hideCancelButton) {
			transform.Find ("ConfirmButton").transform.localPosition = new Vector3(0, transform.Find ("ConfirmButton").transform.localPosition.y, 0);
			transform.Find ("CancelButton").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Resets captions, the hide flag and position, but not the title or the delegates; reset()
	/// clears the delegates.
	/// </summary>
	public override void deactivePanel ()
	{
		base.deactivePanel ();
		hideCancelButton = false;
		confirmButtonTitle = string.Empty;
		cancelButtonTitle = string.Empty;
		ori_pos = Vector3.zero;
	}

	public static void reset() {
		delegateCancelButtonClick = null;
		delegateConfirmButtonClick = null;
		ori_pos = Vector3.zero;
	}

	/// <summary>
	/// Closes before invoking, so the delegate can open another dialog. deactivePanel leaves
	/// delegates set, so they are still available here.
	/// </summary>
	public void confirm() {
		UIContainer.getInstance ().activePanel (transform.name, false);
		if (delegateConfirmButtonClick!=null) {
			delegateConfirmButtonClick();
		}
	}

	public void cancel() {
		UIContainer.getInstance().activePanel(transform.name, false);
		if (delegateCancelButtonClick!=null) {
			delegateCancelButtonClick();
		}
	}
}
