/*
 * Drives the VS arena end to end through Host's frames and its key, axis and pad input. Each test
 * first calls enterArena, which boots the scenes and walks the title menus until ArenaCountPanel
 * is active. Most tests then run four more seconds so the count ends before any fighting input.
 * The static counters Arena.win1p and Arena.win2p carry the round results across rounds and
 * reloads, and the tests check them against the settlement panel texts read through result.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The arena: 1P against 2P (J40), round result and best of three (J41), arena pause (J42).
/// </summary>
public class ArenaTests : GameTest {
	/// <summary>
	/// VS mode from the title (Left to the fight mode), Return in the 2P picker, then frames until the count opens.
	/// </summary>
	void enterArena() {
		Scenes.boot();
		// The waits give each menu time to appear between presses, since press itself only runs
		// 0.4 seconds of frames (0.1 held, 0.3 after).
		Host.run(4f);
		press(KeyCode.Return);
		Host.run(1f);
		press(KeyCode.LeftArrow);
		press(KeyCode.Return);
		Host.run(2f);
		press(KeyCode.Return);
		Assert.True(runUntil("ArenaCountPanel"));
	}

	/// <summary>
	/// Checks before each frame and gives up after 900 steps with false, so callers can assert on
	/// the result. The null check covers frames before UIContainer exists.
	/// </summary>
	static bool runUntil(string panel) {
		for (int i = 0; i < 900; i++) {
			if (UIContainer.getInstance() != null && UIContainer.getInstance().isPanelActive(panel)) {
				return true;
			}
			Host.step();
		}
		return false;
	}

	static Transform panel(string name) {
		return UIContainer.getInstance().getAllPanels()[name].transform;
	}

	/// <summary>
	/// Both fighters walk right (the pads share the axes) until 2P stops at the edge and 1P reaches him; then 1P presses A until 2P falls.
	/// </summary>
	static void knockOut2P() {
		// Axis 1 at 1 pushes right for seven seconds, then goes back to 0 so the fighters stand
		// still during the strikes.
		Host.setAxis("Axis 1", 1);
		Host.run(7f);
		Host.setAxis("Axis 1", 0);
		PlayerControl p2 = Game.player2Object.GetComponent<PlayerControl>();
		// Ends as soon as 2P's hp reaches 0, or after 30 strikes. Each strike holds pad button 10
		// at 100 for 0.1 seconds, then waits 0.6 seconds.
		for (int i = 0; i < 30 && p2.hp > 0; i++) {
			Host.setPadKey(0, 10, 100);
			Host.run(0.1f);
			Host.setPadKey(0, 10, 0);
			Host.run(0.6f);
		}
	}

	static string result(string path) {
		Transform t = panel("ArenaPanel").Find("FIghtSttlementPanel/" + path);
		// A node with a UILabel yields its text; otherwise it is read as a UISprite and yields its
		// sprite name.
		return t.GetComponent<UILabel>() != null ? t.GetComponent<UILabel>().text : t.GetComponent<UISprite>().spriteName;
	}

	[Fact]
	public void vsModeSetsTheFightersFaceToFaceCountsDownAndHitsLand() {
		enterArena();
		Assert.True(UIContainer.getInstance().isPanelActive("StartupPanel"));
		Host.run(0.5f);
		GameObject p1 = GameObject.Find("Player");
		GameObject p2 = GameObject.Find("Player2");
		// The fighters start mirrored at x = -4 and x = 4. 2P's body has a negative x scale, so
		// the two face each other.
		Assert.Equal(new Vector3(-4, 0, 0), p1.transform.position);
		Assert.Equal(new Vector3(4, 0, 0), p2.transform.position);
		Assert.Equal(-1f, p2.transform.Find("body").localScale.x);
		Assert.Equal(Color.red, p1.transform.Find("jiaodiguangquan(Clone)").renderer.material.GetColor("_TintColor"));
		Assert.Equal(Color.blue, p2.transform.Find("jiaodiguangquan(Clone)").renderer.material.GetColor("_TintColor"));
		Assert.NotNull(Camera.main.transform.parent.GetComponent<Watch2PlayersBehaviour>());
		Assert.Equal("3", panel("ArenaCountPanel").Find("Tips").GetComponent<UISprite>().spriteName);

		// The intro closes during the count; the count still closes at its end and lets the fighters move.
		Host.run(4f);
		Assert.False(UIContainer.getInstance().isPanelActive("StartupPanel"));
		Assert.False(UIContainer.getInstance().isPanelActive("ArenaCountPanel"));

		// Items are refused in Vs: L2 spends nothing.
		Bag.updateCount(ItemType.Hp, 2);
		// The bag gets two Hp potions first, so a spent one would show as a lower count.
		int potions = Bag.findByType(ItemType.Hp).count;
		Host.setPadKey(0, 15, 100);
		Host.run(0.2f);
		Host.setPadKey(0, 15, 0);
		Assert.Equal(potions, Bag.findByType(ItemType.Hp).count);

		knockOut2P();
		Host.run(1f);
		Assert.Equal(p1.GetComponent<PlayerControl>().maxhp, p1.GetComponent<PlayerControl>().hp);
		Assert.Equal(1, Arena.win1p);
		Assert.Equal(0, Arena.win2p);
		Assert.True(UIContainer.getInstance().isPanelActive("ArenaPanel"));
	}

	[Fact]
	public void aRoundShowsTheScoreLoadsTheNextAndTwoWinsEndAtTheTitle() {
		enterArena();
		Host.run(4f);
		knockOut2P();
		Host.run(1.5f);
		// The score reads win1p:win2p, so after one 1P knockout it is 1:0.
		Assert.Equal("1:0", result("Result"));
		Assert.Equal("win", result("Myself/WinOrFail"));
		Assert.Equal("failure", result("OtherSide/WinOrFail"));
		Assert.Equal("1P", result("Myself/Name"));

		// After the score, LoadingPanel brings in the next round and ArenaPanel closes.
		Assert.True(runUntil("LoadingPanel"));
		Assert.False(UIContainer.getInstance().isPanelActive("ArenaPanel"));
		Assert.True(runUntil("ArenaCountPanel"));
		// 2P is back at x = 4, so the next round resets the positions.
		Assert.Equal(new Vector3(4, 0, 0), GameObject.Find("Player2").transform.position);
		Host.run(4f);
		knockOut2P();
		Host.run(1.5f);
		// 2:0 is two wins, which ends the best of three; four seconds later the title's LoginScene
		// is loaded.
		Assert.Equal("2:0", result("Result"));
		Host.run(4f);
		Assert.Equal("LoginScene", Host.loadedLevel);
	}

	[Fact]
	public void escapePausesTheArenaAndOptionThreeReloadsItKeepingTheWins() {
		enterArena();
		Host.run(4f);
		// Set by hand so the reload can be seen to keep it.
		Arena.win1p = 1;
		Arena first = Arena.instance;
		press(KeyCode.Escape);
		Assert.True(UIContainer.getInstance().isPanelActive("PausePanel"));
		Assert.Equal(0f, Time.timeScale);
		Assert.False(first.enabled);
		press(KeyCode.Escape);
		Assert.False(UIContainer.getInstance().isPanelActive("PausePanel"));
		Assert.Equal(1f, Time.timeScale);
		Assert.True(first.enabled);

		press(KeyCode.Escape);
		// Two Down presses move from the first pause option to the third.
		press(KeyCode.DownArrow);
		press(KeyCode.DownArrow);
		press(KeyCode.Return);
		// Unity's overloaded == reports a destroyed object as null, so this shows the reload
		// destroyed the old Arena.
		Assert.True(first == null);
		Assert.True(runUntil("ArenaCountPanel"));
		Assert.Equal("ArenaScene", Host.loadedLevel);
		Assert.NotNull(Arena.instance);
		Assert.Equal(1, Arena.win1p);
	}

	[Fact]
	public void whenBothFallOnTheSameTickTheRoundGoesTo2P() {
		enterArena();
		Host.run(4f);
		// Both hp values drop to 0 before the next frame, so both falls are seen on the same tick.
		Game.playerObject.GetComponent<PlayerControl>().hp = 0;
		Game.player2Object.GetComponent<PlayerControl>().hp = 0;
		Host.run(3f);
		Assert.Equal(0, Arena.win1p);
		Assert.Equal(1, Arena.win2p);
		Assert.Equal("0:1", result("Result"));
		Assert.Equal("failure", result("Myself/WinOrFail"));
		Assert.Equal("win", result("OtherSide/WinOrFail"));
	}
}
