/*
 * Controls a player model used for preview: it cannot move, ignores damage and death, stands in
 * its ready pose with the inner body scale reset, and returns to the origin when it regains
 * control. activeWeapon hides every child weapon and shows only the one whose id matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreviewPlayerControl : BaseControl {
    public WeaponBehaviour currentWeapon;
    public List<WeaponBehaviour> weapons = new List<WeaponBehaviour>();

    // Use this for initialization
    void Start() {
        init();
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// 开启武器装备
    /// </summary>
    /// <param name="id">Weapon id.</param>
    public void activeWeapon(int id) {
        // Child weapons are collected only while the list is empty, which means on the first call.
        if (weapons.Count == 0) {
            weapons.AddRange(GetComponentsInChildren<WeaponBehaviour>());
        }
        for (int i = 0; i < weapons.Count; i++) {
            weapons[i].gameObject.SetActive(false);
        }
        currentWeapon = weapons.Find(delegate(WeaponBehaviour obj) {
            return obj.id == id;
        });
        currentWeapon.gameObject.SetActive(true);
    }

    void OnDestroy() {

    }

    override public void init() {
        base.init();
        canMove = false;
        anim.Play("ready");
        // The nested body/body child, when it exists, gets its scale set back to one.
        if (transform.Find("body").Find("body") != null) {
            transform.Find("body").Find("body").localScale = Vector3.one;
        }
    }

    override public void lostControl() {
        base.lostControl();
    }

    override public void regetControl(bool need_die_anim) {
        base.regetControl(need_die_anim);
        transform.localPosition = Vector3.zero;
    }



    override public void damage(int dmg, GameObject playerAttacker) {

    }

    override public void afterDie() {

    }

}
