/*
 * Rocks the object a quarter turn around x and back forever, starting after 0.4 s.
 */
using UnityEngine;

public class RotateSample : MonoBehaviour {
	
	void Start () {
		iTween.RotateBy(gameObject, iTween.Hash("x",.25,"easeType","easeInOutBack","loopType","pingPong","delay",.4));
	}
}
