/*
 * Keeps the game's inventory in static lists shared by all callers: item counts per ItemType, and
 * bought or equipped equipment records keyed by string id. Equipment ids are parsed as integers
 * and looked up in EquipConfig, which supplies career, type and base value. equipFace rebuilds a
 * character's visible weapon and body effect from the equipped records, while equip and unequip
 * add or remove each item's stat bonus on a PlayerControl.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the count for one item type. findByType creates at most one entry per type.
/// </summary>
public class Item {
    public ItemType type;
    public int count;
}

/// <summary>
/// qianghua is passed to computeAtkValue as an index from 1 to 10. equip_vocation records which
/// career wears the item.
/// </summary>
public class Equip {
    public string id = string.Empty;
    public bool buyed = false;
    public bool equip = false;
    public int equip_vocation = 0;
    public int qianghua = 1;
}


public class Bag  {
    protected static List<Item> items = new List<Item>();
    protected static List<Equip> equips = new List<Equip>();
    public static int gold = 0;
    public static int open_careers = 0;
    /// <summary>
    /// Clears gold, items and equips but leaves open_careers unchanged.
    /// </summary>
    public static void init(){
        Bag.gold = 0;
        Bag.items.Clear();
        Bag.equips.Clear();
    }

    public static Item[] getAll(){
		return items.ToArray();
    }

    /// <summary>
    /// Reading a type that is not in the bag still adds an entry with count 0. The list is then
    /// re-sorted by type, so getAll returns items in ItemType order.
    /// </summary>
    public static Item findByType(ItemType type)
    {
		Item item = items.Find(delegate(Item obj) {
           return obj.type == type;
        });
		if (item == null)
        {
            item = new Item();
            item.type = type;
            items.Add(item);
			
			items.Sort(delegate(Item x, Item y) {
              return x.type.CompareTo(y.type);
          	});
        }
        return item;
    }
	
	public static Equip findEquipById(string id)
	{
		return equips.Find(delegate(Equip obj) {
			return obj.id == id;
		});
	}

    /// <summary>
    /// count is a change, not a new total, and the result is clamped to 0..99. For example, 95 + 10
    /// becomes 99, and 3 - 5 becomes 0.
    /// </summary>
    public static void updateCount(ItemType type, int count)
    {
        Item item = findByType(type);
        item.count += count;
        if (item.count < 0) item.count = 0;
        if (item.count > 99) item.count = 99;
    }
    
    public static Equip[] getAllEquips(){
        return equips.ToArray();
    }

    /// <summary>
    /// An item matches only if it is flagged equipped for this career and its config career is
    /// either this career or 0, which marks a shared item. A non-numeric id makes int.Parse throw.
    /// </summary>
    public static Equip[] findEquipEquipedByCareer(int career)
    {
        return equips.FindAll(delegate(Equip obj) {
            if(obj.equip && obj.equip_vocation == career){
                var config = EquipConfig.getInstance().findById(int.Parse(obj.id));
                return config.career == career || config.career == 0;
            }
            return false;
        }).ToArray();
    }
	

    /// <summary>
    /// Either creates an unequipped record at qianghua 1 or marks an existing one as bought. An
    /// existing record keeps its equip state.
    /// </summary>
    public static void setEquipBuyed(string id){
        Equip equip = equips.Find(delegate(Equip obj) {
            return obj.id == id;
        });
        if(equip == null){
            equip = new Equip();
            equip.id = id;
            equip.buyed = true;
            equip.equip = false;
			equip.qianghua = 1;
            equips.Add(equip);
        } else {
            equip.buyed = true;
        }
    }
	

    /// <summary>
    /// Does nothing for an id that setEquipBuyed has never recorded.
    /// </summary>
    public static void setEquipEquiped(string id, bool equiped, int vocation, int qianghua)
    {
        Equip equip = equips.Find(delegate(Equip obj) {
            return obj.id == id;
        });
        if (equip != null)
        {
            equip.equip = equiped;
            equip.equip_vocation = vocation;
			equip.qianghua = qianghua;
        }
    }
	
	/// <summary>
	/// Resets the weapon to 0 and deletes the previous body_buff child. It then applies each
	/// equipped item for the SELF or second player's vocation: a career item becomes the active
	/// weapon, and a shared item adds a ghost effect or a buff effect. equip also adds each item's
	/// stat bonus on every call.
	/// </summary>
	public static void equipFace(PlayerControl cntl){
		cntl.activeWeapon(0);

        Transform t = cntl.transform.Find("body_buff");
        if (t != null)
        {
			GameObject.DestroyImmediate(t.gameObject);
        }
		int vocation = 0;
		if(cntl.playerType == PlayerType.SELF)
			vocation = Game.player.getVocation();
		else
			vocation = Game.player2.getVocation();

        Equip [] equips = findEquipEquipedByCareer(vocation);
        for (int i = 0; i < equips.Length; i ++)
        {
			var config = EquipConfig.getInstance().findById(int.Parse(equips[i].id));
            if(config.career == vocation)
				{
					cntl.activeWeapon(int.Parse(config.id));
				}
			else if(config.career == 0)
            {
                switch (config.type)
                {
                    case 14:
                        GhostAction ga = cntl.gameObject.AddComponent<GhostAction>();
                        // The material name joins "10" and the vocation number, so vocation 2
                        // gives "102_ghost".
                        ga.material_clone = "10" + vocation + "_ghost";
                        ga.enable();
                        break;
                    default:
                        // The effect path subtracts 10 from the config id, so id 25 loads
                        // "effect/buff_15".
                        string buff_path = "effect/buff_" + (int.Parse(config.id)-10);

                        ResourceHelper.Instantiate(buff_path,
                            buff_path,
                            delegate(string name, Object res){
                            // The loaded object is named body_buff, which lets the next equipFace
                            // call find and delete it. It is parented with zero offset, no
                            // rotation and unit scale.
                            GameObject go = Object.Instantiate(res) as GameObject;
                            go.transform.parent = cntl.transform;
                            go.transform.name = "body_buff";
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localEulerAngles = Vector3.zero;
                            go.transform.localScale = Vector3.one;
                        },true,false);

                        break;

                
                }
            }
			equip(equips[i], cntl);
        
        }

    }

	
	/// <summary>
	/// The preview variant takes the vocation directly and only changes visuals. It never calls
	/// equip, so no stats are altered.
	/// </summary>
	public static void equipFace(int vocation, PreviewPlayerControl cntl){
		cntl.activeWeapon(0);

        Transform t = cntl.transform.Find("body_buff");
        if (t != null)
        {
			GameObject.DestroyImmediate(t.gameObject);
        }

		Equip [] equips = findEquipEquipedByCareer(vocation);
		
		for (int i = 0; i < equips.Length; i ++)
		{
			var config = EquipConfig.getInstance().findById(int.Parse(equips[i].id));
			if(config.career == vocation)
			{
				cntl.activeWeapon(int.Parse(config.id));
			}
            else if (config.career == 0)
            {
                switch (config.type)
                {
                    case 14:
                        GhostAction ga = cntl.gameObject.AddComponent<GhostAction>();
                        ga.material_clone = "10" + vocation + "_ghost";
                        ga.enable();
                        break;
                    default:
                        string buff_path = "effect/buff_" + (int.Parse(config.id) - 10);
                        ResourceHelper.Instantiate(buff_path,
                            buff_path,
                            delegate(string name, Object res)
                            {
                                GameObject go = Object.Instantiate(res) as GameObject;
                                go.transform.parent = cntl.transform;
                                go.transform.name = "body_buff";
                                go.transform.localPosition = Vector3.zero;
                                go.transform.localEulerAngles = Vector3.zero;
                                go.transform.localScale = Vector3.one;
                            }, true, false);
                        break;
                }
            }
		}
	}

    /// <summary>
    /// Maps enhancement level to an attack bonus: level 1 gives 0, level 5 gives 7, level 10 gives
    /// 16. Any level outside 1..10 throws IndexOutOfRangeException.
    /// </summary>
    public static int computeAtkValue(int qianghua)
    {
        int[] qian_value = { 0, 1, 2, 3, 5, 7, 9, 11, 13, 16 };
        return qian_value[qianghua - 1];
    }

    /// <summary>
    /// Only type 3 (attack) gains from enhancement. For example, a base value of 20 at qianghua 4
    /// returns 23. Type 14 always gives 1, and unlisted types give 0.
    /// </summary>
    public static int getValue(Equip equip)
    {
        var config = EquipConfig.getInstance().findById(int.Parse(equip.id));
        switch (config.type)
        {
            case 1:
                return config.value;
            case 3:
                return config.value + computeAtkValue(equip.qianghua);
            case 12:
                return config.value;
            case 13:
                return config.value;
            case 14:
                return 1;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Adds the item's value to the matching bonus field. HP changes also refresh the owner's HP
    /// panel.
    /// </summary>
    public static void equip(Equip eq, PlayerControl cntl)
    {
        var config = EquipConfig.getInstance().findById(int.Parse(eq.id));
        int value = getValue(eq);
        switch (config.type)
        {
            case 1:
                cntl.hp_added += value;
                HpPanel.instance.updateOwnerHp();
                break;
            case 3:
                cntl.atk_added += value;
                break;
            case 12:
                cntl.mp_added += value;
                break;
            case 13:
                cntl.angry_added += value;
                break;
            case 14:
                cntl.speed_added += value;
                break;
        }


    }
    /// <summary>
    /// Subtracts the same value that equip added, but never lets a bonus go below 0. For example,
    /// hp_added 5 minus 8 becomes 0.
    /// </summary>
    public static void unequip(Equip eq, PlayerControl cntl)
    {
        var config = EquipConfig.getInstance().findById(int.Parse(eq.id));
        int value = getValue(eq);
        switch (config.type)
        {
            case 1:
                cntl.hp_added -= value;
                if (cntl.hp_added < 0)
                {
                    cntl.hp_added = 0;
                }
                HpPanel.instance.updateOwnerHp();
                break;
            case 3:
                cntl.atk_added -= value;
                if (cntl.atk_added < 0)
                {
                    cntl.atk_added = 0;
                }
                break;
            case 12:
                cntl.mp_added -= value;
                if (cntl.mp_added < 0)
                {
                    cntl.mp_added = 0;
                }
                break;
            case 13:
                cntl.angry_added -= value;
                if (cntl.angry_added < 0)
                {
                    cntl.angry_added = 0;
                }
                break;
            case 14:
                cntl.speed_added -= value;
                if (cntl.speed_added < 0)
                {
                    cntl.speed_added = 0;
                }
                break;
        }
    }
}
