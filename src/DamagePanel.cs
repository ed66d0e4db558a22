/*
 * Floating damage number that follows its owner on screen, rises along a random arc and then
 * removes itself. init fills the label and adds the tweens and the iTween path. Update keeps
 * re-projecting the panel over the owner's head each frame. When the colour fade ends it calls
 * onTweenFinish, which destroys the whole object.
 */
using UnityEngine;
using System;

public class DamagePanel : MonoBehaviour {
	public Transform owner;
	protected bool inited = false;

	UILabel label;

	protected float size_y = 2.0f;

	float distance;

	Vector3[] itweenPath = new Vector3[3];

	float MinHeight = 0.3f;
	float MaxHeight = 0.35f;

	Vector3 temppos = new Vector3(0, 0, 0);

	void Start () {
		temppos = transform.position;
	}

	public void init(int damage, float distance, Color clr) {
		label = transform.Find ("Label").GetComponent<UILabel> ();
		label.text = damage.ToString ();
		label.color = clr;
		SetPos ();
		this.distance = distance;

		// Keeps the colour and only drops alpha to 0. It waits 1.2 seconds and fades over 0.5
		// seconds, then calls onTweenFinish on this GameObject. ignoreTimeScale makes it advance
		// on unscaled time.
		TweenColor twColor2 = transform.Find("Label").gameObject.AddComponent<TweenColor>();
		twColor2.from = clr;
		twColor2.to = twColor2.from;
		twColor2.to.a = 0; 
		twColor2.delay = 1.2f;
		twColor2.duration = 0.5f;
		twColor2.enabled = true;
		twColor2.ignoreTimeScale = true;
		twColor2.callWhenFinished = "onTweenFinish";
		twColor2.eventReceiver = this.gameObject;


		// A quick pop to twice the size in 0.03 seconds; the next tween shrinks it back to normal
		// size over one second after a 0.5 second delay.
		TweenScale ts2 = transform.Find("Label").gameObject.AddComponent<TweenScale>();
		ts2.from = Vector3.one;
		ts2.to = Vector3.one * 2.0f;
		ts2.duration = 0.03f;
		ts2.enabled = true;


		ts2 = transform.Find("Label").gameObject.AddComponent<TweenScale>();
		ts2.from = Vector3.one * 2.0f;
		ts2.to = Vector3.one;
		ts2.delay = 0.5f;
		ts2.duration = 1.0f;
		ts2.ignoreTimeScale = true;
		ts2.enabled = true;


		// The sign of distance sets the drift side. For distance 0.5 from (0,0), the midpoint x
		// falls in 0.1..0.5 and its y in 0.3..0.35. For a negative distance, x falls between
		// start+distance and start-0.1.
		Vector3 a = new Vector3 (0, 0, 0);
		if (distance > 0) {
			itweenPath[0] = new Vector3(label.transform.parent.position.x, label.transform.parent.position.y, label.transform.position.z);
			a = new Vector3(UnityEngine.Random.Range(itweenPath[0].x + 0.1f, itweenPath[0].x + distance), UnityEngine.Random.Range(itweenPath[0].y + MinHeight, itweenPath[0].y + MaxHeight), itweenPath[0].z);
		} else {
			itweenPath[0] = new Vector3(label.transform.parent.position.x, label.transform.parent.position.y, label.transform.position.z);
			a = new Vector3(UnityEngine.Random.Range(itweenPath[0].x + distance, itweenPath[0].x - 0.1f), UnityEngine.Random.Range(itweenPath[0].y + MinHeight, itweenPath[0].y + MaxHeight), itweenPath[0].z);
		}
		itweenPath[1] = a;
		// The end shifts x by distance again and drops 0.1, so a midpoint of (0.3, 0.32) with
		// distance 0.5 ends at (0.8, 0.22).
		itweenPath[2] = new Vector3(a.x + distance, a.y - 0.1f, transform.localPosition.z);

		iTween.MoveTo(label.transform.gameObject, iTween.Hash("path", itweenPath, "movetopath", true, "orienttopath", true, "time", 3.0f, "easetype", iTween.EaseType.linear, "lookahead", 0));
	}

	void onTweenFinish() {
		Destroy (gameObject);
	}

	// Update is called once per frame
	void Update () {
		SetPos ();
	}

	/// <summary>
	/// Takes a point size_y above the owner, maps it through the main camera to viewport space and
	/// then through the UI camera back to world space, with z flattened to 0. With no owner the
	/// position is left unchanged.
	/// </summary>
	void SetPos() {
		if (owner == null) {
			return;
		}

		var box = owner.gameObject.transform.collider;
		var pos = owner.gameObject.transform.position;

		if (!inited) {
			inited = true;
		}
		
		Vector3 t1 = new Vector3(pos.x, pos.y + size_y, pos.z); 
		
		GameObject ui_camera = UIContainer.getInstance().transform.Find("Camera").gameObject;
		
		Vector3 headPos = UnityEngine.Camera.main.WorldToViewportPoint(t1);
		headPos = ui_camera.GetComponent<UnityEngine.Camera>().ViewportToWorldPoint(headPos);
		
		headPos.z = 0;
		
		transform.position = headPos;
		
	}
}
