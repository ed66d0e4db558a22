/*
 * Shows the current hit count and keeps combo statistics. Other code sets combo and then calls
 * updateData. A non-zero count redraws the label, restarts its tweens, adds the time since the
 * previous update to combo_duration_time, raises max_combo and sets a hide deadline one second
 * ahead. Update hides the sprite and label once that deadline passes, and a count of zero hides
 * them at once.
 */
using UnityEngine;

public class ComboPanel : PanelBase {
	public static ComboPanel instance;

	public int combo = 0;
	public int max_combo = 0;
	public float combo_duration_time = 0.0f;

	public float combo_last_update_time = 0.0f;

	/// <summary>
	/// Time.time at which the display hides; 0 means no hide is pending.
	/// </summary>
	public float combo_hide_time = 0;

	void Start () {
	
	}

	void Awake () {
		instance = this;
	}

	public override void activePanel ()
	{
		base.activePanel ();
		isPersisten = true;
		isModel = false;

		transform.Find ("BgSprite").gameObject.SetActive (false);
		transform.Find ("Label").gameObject.SetActive (false);
	}

	public override void deactivePanel ()
	{
		base.deactivePanel ();
	}

	// Update is called once per frame
	void Update () {
		if (combo_hide_time != 0 && Time.time >= combo_hide_time) {
			combo_hide_time = 0;
			transform.Find ("BgSprite").gameObject.SetActive (false);
			transform.Find ("Label").gameObject.SetActive (false);
		}
	}

	public void updateData() {
		if (combo == 0) {
			transform.Find ("BgSprite").gameObject.SetActive (false);
			transform.Find ("Label").gameObject.SetActive (false);
			combo_hide_time = 0;
		} else {
			setLabelText ("Label", combo + "H");
			transform.Find ("BgSprite").gameObject.SetActive (true);
			transform.Find ("Label").gameObject.SetActive (true);
			TweenScale ts = transform.Find ("Label").gameObject.GetComponent<TweenScale> ();
			ts.ResetToBeginning ();
			ts.enabled = true;
			TweenAlpha ta = transform.Find ("Label").gameObject.GetComponent<TweenAlpha> ();
			ta.ResetToBeginning ();
			ta.enabled = true;

			// A count of 1 starts a new chain, so only its time is recorded. Later counts add the
			// gap: updates at 10.0, 10.4 and 11.0 add 0.4 and then 0.6.
			if (combo == 1) {
				combo_last_update_time = Time.time;
			} else {
				combo_duration_time += (Time.time - combo_last_update_time);
				combo_last_update_time = Time.time;
			}

			if (combo > max_combo) {
				max_combo = combo;
			}

			combo_hide_time = Time.time + 1.0f;
		}
	}
}
