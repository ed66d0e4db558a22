using UnityEngine;

/// <summary>
/// Marks a weapon child; id is matched against the value given to
/// PreviewPlayerControl.activeWeapon.
/// </summary>
public class WeaponBehaviour : MonoBehaviour {
    public int id;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }
}
