/*
 * Destroys its own GameObject 1.5 seconds after Start, so each instance shows once and then
 * removes itself.
 */
using UnityEngine;

public class GoldPanel : MonoBehaviour {

	void Start () {
		Invoke("finish", 1.5f);
	}

	void Update () {
	}

	void finish() {
		Destroy (this.gameObject);
	}
}
