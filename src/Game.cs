/*
 * Static hub holding both players' scene objects and stats, the game mode, and the input checks
 * that menus and combat poll each frame. initPlayer and initPlayer2 reset a player's stats from
 * the career config for its vocation, and the find methods choose among whichever player objects
 * are set and alive. Most button and arrow checks share last_key_ticket as one debounce clock: a
 * press accepted by any of them stamps the time and holds off every debounced check for the next
 * window. Direction values blend SdkUtil readings with standard joystick axes, and useStandardJoy
 * decides which source wins.
 */
using UnityEngine;
using System.Collections.Generic;
using Vallevex;

public class Game
{
	/// <summary>
	/// Scene objects for each player; null means that player is absent, and the find methods then
	/// skip it.
	/// </summary>
	public static GameObject playerObject = null;
	public static GameObject player2Object = null;
	/// <summary>
	/// Stat holders kept apart from the scene objects; initPlayer and initPlayer2 fill them.
	/// </summary>
	public static PlayerDetailData player = new PlayerDetailData ();
	public static PlayerDetailData player2 = new PlayerDetailData ();
	public static GamePlayerType playerType = GamePlayerType.P1;
	public static GameModeType gameMode = GameModeType.Challege;
	public static int reviveTimes = 0;
	public static bool pass = false;
	public static bool openNewZone = false;
	public static string openNewZoneId = string.Empty;
	public static bool hasFinishAll = false;

	/// <summary>
	/// Real-time stamp of the last press accepted by a debounced check. It is shared by all of
	/// them, so a press taken by isUpArrow also holds off isSelectKeyUp for 0.2 s. Using
	/// realtimeSinceStartup keeps the window running while Time.timeScale is zero.
	/// </summary>
	public static float last_key_ticket = 0;
	/// <summary>
	/// When true, the four direction values ignore SdkUtil readings and come from the standard
	/// joystick axes alone. The Any L/R checks then also accept joystick and keyboard fallbacks.
	/// </summary>
	public static bool useStandardJoy = true;

	/// <summary>
	/// Level is always set first. If no career config exists for the vocation, the other stats keep
	/// whatever values they had. The vocation must be set before the call, since it picks the
	/// config.
	/// </summary>
	public static void initPlayer ()
	{
		player.setLevel (1);
		
		Schemas.InitConfigCareer data = CareerFoundConfigData.getInstance ().getCareerConfigByID (player.getVocation ());
		if (data != null) {
			player.setHp(data.hp);
			player.setMp(data.mpMax);
			// Hit rate, crit, dodge, defence and anger are fixed starting values; only hp, mp and
			// attack come from the config.
			player.setHitRate(100);
			player.setAtk(data.atk);
			player.setCrit(10);
			player.setDodge(0);
			player.setDef(0);
			player.setAngry(0);
		}
	}

	/// <summary>
	/// Same reset as initPlayer, applied to player2 and driven by its own vocation.
	/// </summary>
	public static void initPlayer2 ()
	{
		player2.setLevel (1);
		
		Schemas.InitConfigCareer data = CareerFoundConfigData.getInstance ().getCareerConfigByID (player2.getVocation ());
		if (data != null) {
			player2.setHp(data.hp);
			player2.setMp(data.mpMax);
			player2.setHitRate(100);
			player2.setAtk(data.atk);
			player2.setCrit(10);
			player2.setDodge(0);
			player2.setDef(0);
			player2.setAngry(0);
		}
	}

	/// <summary>
	/// Prefixes the career's model name, e.g. model_name "hero" gives "player/hero".
	/// </summary>
	public static string getPrefabFromCareer (int id)
	{
		return "player/" + CareerFoundConfigData.getInstance ().getCareerConfigByID (id).model_name;
	}

	/// <summary>
	/// Appends "_small" to the career's icon name, e.g. "mage" becomes "mage_small".
	/// </summary>
	public static string getIconFromCareer (int id)
	{
		return CareerFoundConfigData.getInstance ().getCareerConfigByID (id).icon_name + "_small";
	}


	/// <summary>
	/// Needs no config lookup: id "12" yields "monster_12_small".
	/// </summary>
	public static string getIconFromMonster (string id)
	{
		return "monster_" + id + "_small";
	}

	/// <summary>
	/// Collects each present player whose hp is above zero and picks one at random. Random.Range
	/// with int bounds excludes the maximum, so with two candidates it returns index 0 or 1.
	/// Returns null when nobody is alive, so callers must handle that.
	/// </summary>
	public static BaseControl findTarget (Vector3 pos)
	{
		List<BaseControl> ret = new List<BaseControl> ();
		
		if (playerObject != null) {
			BaseControl ctrl = playerObject.GetComponent<BaseControl> ();
			if (ctrl.hp > 0) {
				ret.Add (ctrl);
			}
		}
		
		if (player2Object != null) {
			BaseControl ctrl = player2Object.GetComponent<BaseControl> ();
			if (ctrl.hp > 0) {
				ret.Add (ctrl);        
			}
		}
		
		if (ret.Count == 0) {
			return null;
		}
		
		return ret [UnityEngine.Random.Range (0, ret.Count)];
	}
	
	/// <summary>
	/// Returns the position with the smallest x among living players; x = 3 and x = -2 give the one
	/// at -2. With nobody alive it returns Vector3.zero, which cannot be told apart from a player
	/// standing at the origin.
	/// </summary>
	public static Vector3 findLeft ()
	{
		List<Vector3> ret = new List<Vector3> ();
		
		if (playerObject != null) {
			BaseControl ctrl = playerObject.GetComponent<BaseControl> ();
			if (ctrl.hp > 0) {
				ret.Add (ctrl.transform.position);
			}
		}
		
		if (player2Object != null) {
			BaseControl ctrl = player2Object.GetComponent<BaseControl> ();
			if (ctrl.hp > 0) {
				ret.Add (ctrl.transform.position);        
			}
		}
		
		if (ret.Count == 0) {
			return Vector3.zero;
		}
		
		ret.Sort (delegate(Vector3 x,   Vector3 y) {
			return x.x.CompareTo (y.x);
		});
		
		return ret [0];
	}
	
	/// <summary>
	/// Mirror of findLeft: the comparer is reversed, so sorting puts the largest x first.
	/// </summary>
	public static Vector3 findRight ()
	{
		List<Vector3> ret = new List<Vector3> ();
		
		if (playerObject != null) {
			BaseControl ctrl = playerObject.GetComponent<BaseControl> ();
			if (ctrl.hp > 0) {
				ret.Add (ctrl.transform.position);
			}
		}
		
		if (player2Object != null) {
			BaseControl ctrl = player2Object.GetComponent<BaseControl> ();
			if (ctrl.hp > 0) {
				ret.Add (ctrl.transform.position);        
			}
		}
		
		if (ret.Count == 0) {
			return Vector3.zero;
		}
		
		ret.Sort (delegate(Vector3 x,   Vector3 y) {
			return y.x.CompareTo (x.x);
		});
		
		return ret [0];
	}

	/// <summary>
	/// Fires on release of Escape or JoystickButton6, and of JoystickButton1 unless only_return is
	/// true. Inside the shared window every key is ignored, and that release frame is lost rather
	/// than queued.
	/// </summary>
	public static bool isQuitKeyUp(bool only_return = false)
	{
		if ((Time.realtimeSinceStartup - last_key_ticket > 0.2f)) {
			if((!only_return && Input.GetKeyUp (KeyCode.JoystickButton1)) || 
			   (Input.GetKeyUp (KeyCode.JoystickButton6)) ||Input.GetKeyUp(KeyCode.Escape)) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;   
			}			
		}

		return false;
	}

	/// <summary>
	/// Not debounced and leaves last_key_ticket untouched, so it never blocks the other checks.
	/// </summary>
	public static bool isHomeKeyDown()
	{
		if ((Input.GetKeyDown (KeyCode.Home))) {
			return true;   
		}
		return false;
	}

	/// <summary>
	/// JoystickButton13 and JoystickButton0 count only when only_start is false. Return is read
	/// with GetKey, so holding it fires about every 0.2 s rather than once per release.
	/// </summary>
	public static bool isSelectKeyUp(bool only_start = false)
	{
		if ((Time.realtimeSinceStartup - last_key_ticket > 0.2f)) {
			if((!only_start && (Input.GetKeyUp (KeyCode.JoystickButton13) || Input.GetKeyUp(KeyCode.JoystickButton0) )) || 
			   (Input.GetKeyUp (KeyCode.JoystickButton7)) ||Input.GetKey(KeyCode.Return)) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;   
			}			
		}
		
		return false;
	}

	/// <summary>
	/// An axis must equal -1 exactly, so only a fully deflected stick counts. Held input repeats
	/// through the shared 0.2 s clock. The other three arrow checks follow the same pattern with
	/// their own axes and sign.
	/// </summary>
	public static bool isUpArrow()
	{
		if ((Time.realtimeSinceStartup - last_key_ticket > 0.2f)) {
			if (Input.GetAxis ("Axis 2") == -1 || Input.GetAxis ("Axis 6") == -1 || Input.GetKey (KeyCode.UpArrow)) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;   
			}		
		}
		
		return false;
	}
	public static bool isDownArrow()
	{
		if ((Time.realtimeSinceStartup - last_key_ticket > 0.2f)) {
			if (Input.GetAxis ("Axis 2") == 1 || Input.GetAxis ("Axis 6") == 1 || Input.GetKey (KeyCode.DownArrow)) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;   
			}		
		}
		
		return false;
	}
	public static bool isLeftArrow()
	{
		if ((Time.realtimeSinceStartup - last_key_ticket > 0.2f)) {
			if (Input.GetAxis ("Axis 1") == -1 || Input.GetAxis ("Axis 5") == -1 || Input.GetKey (KeyCode.LeftArrow)) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;   
			}		
		}
		
		return false;
	}
	public static bool isRightArrow()
	{
		if ((Time.realtimeSinceStartup - last_key_ticket > 0.2f)) {
			if (Input.GetAxis ("Axis 1") == 1 || Input.GetAxis ("Axis 5") == 1 || Input.GetKey (KeyCode.RightArrow)) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;   
			}		
		}
		
		return false;
	}

	/// <summary>
	/// Starts from one SdkUtil reading for pad idx and forces -1 when a second reading is -1. When
	/// useStandardJoy is true, both readings are replaced: the result is -1 if either axis is below
	/// -0.3 and 0 otherwise, so -0.2 gives 0. Not debounced.
	/// </summary>
	public static float getLeftValue(int idx)
	{
		float val = SdkUtil.getkeyData(idx, 3, false, true);
		
		if ((int)SdkUtil.getkeyData(idx, 8, false, true) == -1) {
			val = -1;   
		}
		
		if(useStandardJoy){
			if (Input.GetAxis ("Axis 1") < -0.3f || Input.GetAxis ("Axis 5") < -0.3f) {
				val = -1; 
			}
			else{
				val = 0;
			}						
		}

		return val;
	}
	
	/// <summary>
	/// Right counterpart of getLeftValue: with useStandardJoy, any axis above 0.3 gives 1, so 0.5
	/// yields 1 and 0.2 yields 0.
	/// </summary>
	public static float getRightValue(int idx)
	{
		float val = SdkUtil.getkeyData(idx, 4, false, true);
		
		if ((int)SdkUtil.getkeyData(idx, 9, false, true) == 1) {
			val = 1;   
		}

		if(useStandardJoy){
			if (Input.GetAxis ("Axis 1") > 0.3f || Input.GetAxis ("Axis 5") > 0.3f) {
				val = 1; 
			}
			else{
				val = 0;
			}						
		}

		return val;
	}

	/// <summary>
	/// Vertical form of getLeftValue: up is negative, so an axis at -0.5 yields -1.
	/// </summary>
	public static float getUpValue(int idx)
	{
		float val = SdkUtil.getkeyData(idx, 1, false, true);
		
		if ((int)SdkUtil.getkeyData(idx, 6, false, true) == -1) {
			val = -1;   
		}
		
		if(useStandardJoy){			
			if (Input.GetAxis ("Axis 2") < -0.3f || Input.GetAxis ("Axis 6") < -0.3f) {
				val = -1; 
			}
			else{
				val = 0;
			}						
		}

		return val;
	}
	
	/// <summary>
	/// Down is positive: an axis at 0.4 yields 1, and anything up to 0.3 yields 0.
	/// </summary>
	public static float getDownValue(int idx)
	{
		float val = SdkUtil.getkeyData(idx, 2, false, true);
		
		if ((int)SdkUtil.getkeyData(idx, 7, false, true) == 1) {
			val = 1;   
		}
		
		if(useStandardJoy){
			if (Input.GetAxis ("Axis 2") > 0.3f || Input.GetAxis ("Axis 6") > 0.3f) {
				val = 1; 
			}
			else{
				val = 0;
			}											
		}

		return val;		
	}
	
	/// <summary>
	/// Uses a longer 0.5 s window and GetKey, so a held button or A key fires about every half
	/// second. Keyboard A is also read by isL1KeyUp and can be read by isAnyL1KeyDown, so one A
	/// press can satisfy whichever is polled first.
	/// </summary>
	public static bool isAKeyUp()
	{
		if ((Time.realtimeSinceStartup - last_key_ticket > 0.5f)) {
			if (Input.GetKey (KeyCode.JoystickButton13)||Input.GetKey (KeyCode.A)) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;   
			}		
		}
		
		return false;
	}
	
	/// <summary>
	/// Unlike isAKeyUp, this waits for the release frame, still inside the 0.5 s window.
	/// </summary>
	public static bool isBKeyUp()
	{
		if ((Time.realtimeSinceStartup - last_key_ticket > 0.5f)) {
			if (Input.GetKeyUp (KeyCode.JoystickButton1)||Input.GetKeyUp (KeyCode.B)) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;   
			}			
		}
		
		return false;
	}
	
	/// <summary>
	/// Held check on a 0.2 s window: holding X repeats about five times a second.
	/// </summary>
	public static bool isXKeyUp()
	{
		if ((Time.realtimeSinceStartup - last_key_ticket > 0.2f)) {
			if (Input.GetKey (KeyCode.JoystickButton2)||Input.GetKey (KeyCode.X)) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;   
			}			
		}
		
		return false;
	}
	
	public static bool isYKeyUp()
	{
		if ((Time.realtimeSinceStartup - last_key_ticket > 0.2f)) {
			if (Input.GetKey (KeyCode.JoystickButton0) || Input.GetKey (KeyCode.Y)) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;   
			}			
		}
		
		return false;
	}

	/// <summary>
	/// Shares keyboard A with isAKeyUp but uses the shorter 0.2 s window.
	/// </summary>
	public static bool isL1KeyUp()
	{
		if ((Time.realtimeSinceStartup - last_key_ticket > 0.2f)) {
			if (Input.GetKey (KeyCode.JoystickButton3) || Input.GetKey (KeyCode.A)) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;   
			}			
		}
		
		return false;
	}

	/// <summary>
	/// Not debounced: true only in the frame the button or Q is released.
	/// </summary>
	public static bool isL2KeyUp()
	{
		return Input.GetKeyUp (KeyCode.JoystickButton4) || Input.GetKeyUp (KeyCode.Q);
	}
	
	/// <summary>
	/// True on every frame while held, with no window and no change to last_key_ticket, so callers
	/// get a continuous signal.
	/// </summary>
	public static bool isL2KeyDown()
	{
		// "Axis 7" must be exactly 1.
		return Input.GetKey (KeyCode.JoystickButton4) || Input.GetKey (KeyCode.Q) || Input.GetAxis("Axis 7") == 1;
	}

	/// <summary>
	/// Mixes held joystick buttons with the release of S, so S fires once per release while the
	/// buttons repeat every 0.2 s.
	/// </summary>
	public static bool isR1KeyUp()
	{
		if ((Time.realtimeSinceStartup - last_key_ticket > 0.2f)) {
			if (Input.GetKey (KeyCode.JoystickButton14) || Input.GetKey (KeyCode.JoystickButton8) || Input.GetKeyUp (KeyCode.S)) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;   
			}			
		}
		
		return false;
	}

	/// <summary>
	/// R2 counterpart of isL2KeyUp, using JoystickButton5 or W.
	/// </summary>
	public static bool isR2KeyUp()
	{
		return Input.GetKeyUp (KeyCode.JoystickButton5) || Input.GetKeyUp (KeyCode.W);
	}
	
	/// <summary>
	/// Held check like isL2KeyDown, reading Axis 8 at exactly 1.
	/// </summary>
	public static bool isR2KeyDown()
	{
		return Input.GetKey (KeyCode.JoystickButton5) || Input.GetKey (KeyCode.W) || Input.GetAxis("Axis 8") == 1;
	}
	
	/// <summary>
	/// Reads pad 0, and pad 1 only when more than one joystick is connected. A value of 1 or 100
	/// counts as pressed. The 0.4 s window is measured in real time, like the other checks.
	/// </summary>
	public static bool isAnyL1KeyDown()
	{
		if (Time.realtimeSinceStartup - last_key_ticket > 0.4f) {
			float val1 = SdkUtil.getkeyData (0, 14, false, true);
			
			float val2 = 0;
			if (UnityEngine.Input.GetJoystickNames ().Length > 1) {
				val2 = SdkUtil.getkeyData (1, 14, false, true);
			}
			
			// The int cast truncates, so 100.6 counts as pressed, while 99.9 becomes 99 and does
			// not. The next check compares the raw float to 1 exactly.
			if (((int)val1) == 100 || ((int)val2) == 100) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;
			}
			if (val1 == 1 || val2 == 1 ) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;
			}
			// Reached only when neither SDK reading matched. The joystick and keyboard fallback is
			// skipped when useStandardJoy is false.
			if(useStandardJoy){
				if (Input.GetKey (KeyCode.JoystickButton4) || Input.GetKey (KeyCode.A)) {
					last_key_ticket = Time.realtimeSinceStartup;
					return true;   
				}			
			}
		}

		return false;
	}
	
	/// <summary>
	/// Same structure as isAnyL1KeyDown with another SdkUtil code; S counts only on its release
	/// frame.
	/// </summary>
	public static bool isAnyR1KeyDown()
	{
		if (Time.realtimeSinceStartup - last_key_ticket > 0.4f) {
			float val1 = SdkUtil.getkeyData (0, 16, false, true);
			
			float val2 = 0;
			if (UnityEngine.Input.GetJoystickNames ().Length > 1) {
				val2 = SdkUtil.getkeyData (1, 16, false, true);
			}
			
			if (((int)val1) == 100 || ((int)val2) == 100) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;
			}
			if (val1 == 1 || val2 == 1 ) {
				last_key_ticket = Time.realtimeSinceStartup;
				return true;
			}
			if(useStandardJoy){
				if (Input.GetKey (KeyCode.JoystickButton5) || Input.GetKey (KeyCode.JoystickButton8) || Input.GetKeyUp (KeyCode.S)) {
					last_key_ticket = Time.realtimeSinceStartup;
					return true;   
				}			
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Level check with no debounce and no change to last_key_ticket. Pad 1 is read only when more
	/// than one joystick is connected.
	/// </summary>
	public static bool isAnyL2KeyDown()
	{
		float val1 = SdkUtil.getkeyData (0, 15, false, true);
		
		float val2 = 0;
		if (UnityEngine.Input.GetJoystickNames ().Length > 1) {
			val2 = SdkUtil.getkeyData (1, 15, false, true);
		}
		
		if (((int)val1) == 100 || ((int)val2) == 100) {
			return true;
		}
		if (val1 == 1 || val2 == 1 ) {
			return true;
		}
		if(useStandardJoy){
			if (Input.GetKey (KeyCode.JoystickButton4) || Input.GetKey (KeyCode.Q) || Input.GetAxis("Axis 7") == 1) {
				return true;
			}					
		}

		return false;
	}
	
	/// <summary>
	/// R2 form of isAnyL2KeyDown, falling back to JoystickButton5, W or Axis 8 at exactly 1.
	/// </summary>
	public static bool isAnyR2KeyDown()
	{
		float val1 = SdkUtil.getkeyData (0, 17, false, true);
		
		float val2 = 0;
		if (UnityEngine.Input.GetJoystickNames ().Length > 1) {
			val2 = SdkUtil.getkeyData (1, 17, false, true);
		}
		
		if (((int)val1) == 100 || ((int)val2) == 100) {
			return true;
		}
		if (val1 == 1 || val2 == 1 ) {
			return true;
		}	

		if(useStandardJoy){
			if (Input.GetKey (KeyCode.JoystickButton5) || Input.GetKey (KeyCode.W) || Input.GetAxis("Axis 8") == 1) {
				return true;
			}							
		}

		return false;
	}

	/// <summary>
	/// Application.Quit is ignored in the Unity editor, so this only closes a built player.
	/// </summary>
	public static void exitGame()
	{
		Application.Quit ();
	}
}
