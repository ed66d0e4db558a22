/*
 * Save record for gold, audio flags and owned items and equipment; construction zeroes gold and
 * resource version and enables both sound flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData
{
	public string key;
	public float version = 0.001f;
	public string code = string.Empty;
	public int gold;
	public bool sound;
	public bool music;
	public List<string> items = new List<string> ();
	public List<string> equips = new List<string> ();
	public int open_careers;
	public int res_version;
	
	public GameData ()
	{
		gold = 0;
		res_version = 0;
		sound = true;
		music = true;
		
		items.Clear ();
		equips.Clear ();
	}
}
