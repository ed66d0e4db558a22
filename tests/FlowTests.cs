/*
 * Drives the game through its menus as a player would and checks what follows a stage: the portal
 * jump, the clear result and score panels, the grade table, endless rounds, and two-player co-op
 * with its revive countdown. enter walks the title, mode select, optional co-op join and stage
 * select with timed key presses, then waits until the HP panel is up and a player exists. killAll
 * and hitAll clear waves through each monster's own damage call. After each Host.run the tests
 * read the static state of Zone, Game, Bag and the UI container directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Stage flow: the portal (J33), clear and score (J34), endless mode (J38) and two-player co-op (J39).
/// </summary>
public class FlowTests : GameTest {
	/// <summary>
	/// From the title through the menus into a stage, as a player does: Right at the mode select for
	/// endless, pad 1's A at the 1P picker for co-op, Right at the stage select for copy 2.
	/// </summary>
	void enter(bool endless = false, bool coop = false, bool copy2 = false) {
		// A fixed seed makes anything drawn from Random repeat between runs, which the fixed waits
		// below rely on.
		Random.seed = 7;
		Scenes.boot();
		Host.run(3f);
		press(KeyCode.Return);
		Host.run(2f);
		// Without Right, Return takes the first mode; endless skips the stage select further down.
		if (endless) {
			press(KeyCode.RightArrow);
		}
		press(KeyCode.Return);
		Host.run(3f);
		if (coop) {
			// Each pad 1 key is released before the next is set, so each is seen as a separate
			// press.
			Host.setPadKey(1, 10, 100);
			Host.run(0.2f);
			Host.setPadKey(1, 10, 0);
			Host.setPadKey(1, 4, 1);
			Host.run(0.2f);
			Host.setPadKey(1, 4, 0);
		}
		press(KeyCode.Return);
		Host.run(3f);
		// The stage-select Return and the optional Right to copy 2 only happen outside endless.
		if (!endless) {
			if (copy2) {
				press(KeyCode.RightArrow);
				Host.run(1.5f);
			}
			press(KeyCode.Return);
			Host.run(3f);
		}
		// Waits up to 100 steps of 0.1 s for both the HP panel and the player object, stopping as
		// soon as both exist.
		for (int i = 0; i < 100 && !(UIContainer.getInstance().isPanelActive("HpPanel") && Game.playerObject != null); i++) {
			Host.run(0.1f);
		}
		Host.run(0.5f);
	}

	/// <summary>
	/// Every monster of the stage dies through its own damage path, batch after batch.
	/// </summary>
	static void killAll() {
		// At most 30 one-second rounds. Monsters can only be hit once canBeAttacked, so each round
		// waits, hits whatever has risen, and stops once neither the live list nor the pending
		// batch list holds anything.
		for (int i = 0; i < 30; i++) {
			Host.run(1f);
			hitAll();
			if (Zone.instance.monsters.Count == 0 && Zone.instance.batchMonsters.Count == 0) {
				break;
			}
		}
		// Gives death and clear handling time to run before callers check panels.
		Host.run(1.5f);
	}

	// Only monsters that have risen can be hit, as by a skill.
	static void hitAll() {
		// Monsters live under the _Monster object; before the first spawn nothing is hit.
		GameObject monsters = GameObject.Find("_Monster");
		if (monsters != null) {
			foreach (MonsterControl monster in monsters.GetComponentsInChildren<MonsterControl>()) {
				if (monster.canBeAttacked) {
					// The hit goes through damage with the player as source, so combo and death
					// handling run as in play.
					monster.damage(100000, Game.playerObject);
				}
			}
		}
	}

	static GameObject panel(string name) {
		return UIContainer.getInstance().getAllPanels()[name];
	}

	/// <summary>
	/// transform.Find searches below the panel's own transform, so the path is relative to it and
	/// also reaches inactive children.
	/// </summary>
	static string label(string panelName, string path) {
		return panel(panelName).transform.Find(path).GetComponent<UILabel>().text;
	}

	static bool active(string name) {
		return UIContainer.getInstance().isPanelActive(name);
	}

	[Fact]
	public void portalTakesThePlayerToTheNextStageWithHpAndMpKept() {
		enter();
		// The portal starts hidden at zero scale and disabled; clearing every wave enables it at
		// full size and shows the CopyGo prompt.
		killAll();
		NpcControl portal = GameObject.Find("_Npc").GetComponentInChildren<NpcControl>();
		Assert.True(portal.enabled);
		Assert.Equal(Vector3.one, portal.transform.localScale);
		Assert.True(active("CopyGoPanel"));

		// The walk on Axis 1 continues until Zone.isCanPause turns false, or for at most 10 s.
		Host.setAxis("Axis 2", -1);
		Host.run(0.3f);
		Host.setAxis("Axis 2", 0);
		Host.setAxis("Axis 1", 1);
		for (int i = 0; i < 100 && Zone.isCanPause; i++) {
			Host.run(0.1f);
		}
		Host.setAxis("Axis 1", 0);
		PlayerControl player = Game.playerObject.GetComponent<PlayerControl>();
		// HP and MP are set to unusual values after the jump starts, so the checks below show that
		// the next stage carries them over.
		player.hp = 640;
		player.mp = 40;
		// The teleport effect shows while the jump runs, and goes with it.
		Host.run(0.2f);
		Assert.NotNull(player.transform.Find("chuansongjinru"));
		Host.run(1f);
		Assert.Null(Game.playerObject.transform.Find("chuansongjinru"));

		// Stage 102 follows 101, so the round label reads 2/2 and the player is placed back at x =
		// -8.
		Assert.Equal(102, Zone.stage.id);
		player = Game.playerObject.GetComponent<PlayerControl>();
		Assert.Equal(new Vector3(-8, 0, 0), player.transform.position);
		Assert.Equal(640, player.hp);
		Assert.Equal(40, player.mp);
		Assert.Equal("2/2", label("HpPanel", "RoundPanel/Label"));
	}

	[Fact]
	public void lastStageClearShowsTheScoreAndChoosesTheNextCopy() {
		enter();
		// Jumps straight to the copy's last stage, so the next full clear finishes the copy.
		Zone.instance.gotoNextStage();
		Host.run(0.1f);
		// The clear time checked later is measured from this moment.
		float entered = Time.time;
		// The last entry's second monster comes 8 s after its first: killing the first wins nothing yet.
		bool first = false;
		// Hits every 0.5 s for up to 20 s, killing earlier monsters as they rise, until a batch 2
		// monster can be attacked.
		for (int i = 0; i < 40 && !first; i++) {
			Host.run(0.5f);
			first = GameObject.Find("_Monster") != null && GameObject.Find("_Monster").GetComponentsInChildren<MonsterControl>().Any(m => m.batchIdx == 2 && m.canBeAttacked);
			hitAll();
		}
		Host.run(1.5f);
		Assert.False(Game.pass);
		// Seeding the combo time with 5 s keeps the rate computed below above its 0.01 lower
		// bound.
		ComboPanel.instance.combo_duration_time = 5;
		killAll();
		Assert.True(active("CopyResultPanel"));
		Assert.NotNull(panel("CopyResultPanel").transform.Find("win"));
		float cleared = Time.time;
		Assert.True(Game.pass);
		Assert.NotNull(CopyConfig.findCopyHistoryInfo("1"));

		Host.run(5f);
		Assert.True(active("CopyScorePanel"));
		// The panel's whole seconds may be up to 3 below the measured span. For example, a span of
		// 47.8 s allows 44 to 47.
		Assert.InRange(CopyScorePanel.mIclearanceTime, (int)(cleared - entered) - 3, (int)(cleared - entered));
		Assert.Equal(TimeUtil.secondsToString(CopyScorePanel.mIclearanceTime), label("CopyScorePanel", "ScroeInfo/ClearanceTime/Value"));
		Assert.Equal(ComboPanel.instance.max_combo.ToString(), label("CopyScorePanel", "ScroeInfo/HightDoubleHit/Value"));
		// The combo share of the monsters' time, a fraction.
		float rate = (int)ComboPanel.instance.combo_duration_time / (float)(int)Zone.total_monster_exist_time;
		Assert.InRange(rate, 0.01f, 1f);
		Assert.Equal(rate.ToString("0.00") + "%", label("CopyScorePanel", "ScroeInfo/ContinuSkillRote/Value"));

		Host.run(5f);
		// Five more seconds leave the score screen for the stage select, which has then chosen the
		// second copy (index 1).
		Assert.Equal("SelectCopyScene", Host.loadedLevel);
		Host.run(2f);
		Assert.Equal(1, CopyPanel.selected);
		Assert.Equal("熔岩城", label("CopyPanel", "PanelTop/NameLabel/Value"));
	}

	[Fact]
	public void comboTimeCountsOnlyTheGapsBetweenHits() {
		enter();
		Host.run(3f);
		MonsterControl monster = GameObject.Find("_Monster").GetComponentInChildren<MonsterControl>();
		// Three hits 0.5 s apart build a combo of 3. The time checked comes from the span of the
		// hits, not from the whole run since entering.
		for (int i = 0; i < 3; i++) {
			monster.damage(1, Game.playerObject);
			Host.run(0.5f);
		}
		Assert.Equal(3, ComboPanel.instance.combo);
		Assert.InRange(ComboPanel.instance.combo_duration_time, 1.1f, 1.2f);
	}

	[Fact]
	public void clearingTheLastCopyEndsInGameOverAndTheTitle() {
		// copy2 picks the second copy, tollgate "2"; jumping to its next stage and clearing it
		// finishes the last copy.
		enter(copy2: true);
		Assert.Equal("2", Zone.tollgate.id);
		Zone.instance.gotoNextStage();
		killAll();
		// Ten seconds cover the result screens, and then GameOverPanel with its tongguan child
		// shows while hasFinishAll stays false.
		Host.run(10f);
		Assert.True(active("GameOverPanel"));
		Assert.NotNull(panel("GameOverPanel").transform.Find("tongguan"));
		Assert.False(Game.hasFinishAll);

		Host.run(4f);
		Assert.Equal("LoginScene", Host.loadedLevel);
		Assert.True(active("EnterPanel"));
	}

	[Fact]
	public void scoreGradeGoesByTheClearTimeWithInclusiveBounds() {
		// The game only boots here; the score panel is driven by setting mIclearanceTime and
		// reopening it.
		Scenes.boot();
		Host.run(2f);
		Zone.gold = 3;
		// Neighbouring times at each bound show that the bounds are inclusive: 60 s is still sss
		// and 61 s is ss, 180 s is c and 181 s is d. The gold line appends each grade's award
		// after the 3 gold held.
		int[] seconds = { 60, 61, 90, 120, 150, 180, 181 };
		string[] grades = { "sss", "ss", "s", "a", "b", "c", "d" };
		int[] awards = { 50, 35, 25, 20, 15, 10, 5 };
		for (int i = 0; i < seconds.Length; i++) {
			CopyScorePanel.mIclearanceTime = seconds[i];
			UIContainer.getInstance().activePanel("CopyScorePanel", true);
			Host.run(0.1f);
			Assert.Equal(grades[i], panel("CopyScorePanel").transform.Find("Sprite").GetComponent<UISprite>().spriteName);
			Assert.Equal("3   副本奖励:" + awards[i], label("CopyScorePanel", "ScroeInfo/Gold/Value"));
			// The panel is closed each round, so the next open shows the next time.
			UIContainer.getInstance().activePanel("CopyScorePanel", false);
		}
	}

	[Fact]
	public void endlessShowsEachRoundAndDeathGoesBackToTheTitle() {
		// Endless runs on tollgate "3" and shows rounds in its own RoundPanel, while the HUD's
		// round panel stays hidden.
		enter(endless: true);
		Assert.Equal("3", Zone.tollgate.id);
		for (int i = 0; i < 60 && !active("RoundPanel"); i++) {
			Host.run(0.1f);
		}
		Assert.True(active("RoundPanel"));
		// The panel fills its label at its Start, the frame after it opens.
		Host.step();
		Assert.Equal("A1B", label("RoundPanel", "Label"));
		Assert.False(panel("HpPanel").transform.Find("RoundPanel").gameObject.activeSelf);

		Host.run(4.5f);
		Assert.False(active("RoundPanel"));
		// Hits every 0.5 s, for up to 10 s, until RoundPanel.round leaves 1.
		for (int i = 0; i < 20 && RoundPanel.round == 1; i++) {
			Host.run(0.5f);
			hitAll();
		}
		// The panel loads, then opens.
		Host.run(0.2f);
		Assert.True(active("RoundPanel"));
		Assert.Equal("A2B", label("RoundPanel", "Label"));

		MonsterControl attacker = GameObject.Find("_Monster").GetComponentInChildren<MonsterControl>();
		// A live monster kills the player. Endless then shows failure with the join counter
		// hidden, and 5 s later the game returns to the title.
		Game.playerObject.GetComponent<PlayerControl>().damage(100000, attacker.gameObject);
		Host.run(1.5f);
		Assert.True(active("CopyResultPanel"));
		Assert.True(panel("CopyResultPanel").transform.Find("Failure").gameObject.activeSelf);
		Assert.False(panel("HpPanel").transform.Find("Join/Counter").gameObject.activeSelf);
		Host.run(5f);
		Assert.Equal("LoginScene", Host.loadedLevel);
	}

	[Fact]
	public void coopPlayer2HasItsOwnPadCareerAndPanelAndStaysInView() {
		// The flag is set back in finally, even when an assert fails.
		Game.useStandardJoy = false;
		try {
			enter(coop: true);
			PlayerControl p1 = Game.playerObject.GetComponent<PlayerControl>();
			PlayerControl p2 = GameObject.Find("Player2").GetComponent<PlayerControl>();
			Assert.Equal(GamePlayerType.P2, p2.playerType);
			// With two players the camera rig watches both rather than one.
			Transform rig = Camera.main.transform.parent;
			Assert.NotNull(rig.GetComponent<Watch2PlayersBehaviour>());
			Assert.Null(rig.GetComponent<WatchPlayerBehaviour>());
			Assert.True(panel("HpPanel").transform.Find("Panel2").gameObject.activeSelf);
			Assert.Equal("rat_2", panel("HpPanel").transform.Find("Panel2/Name/Sprite").GetComponent<UISprite>().spriteName);
			// Player 2's career gives it 800 max HP against player 1's 1000, and it starts full.
			Assert.Equal(1000, p1.maxhp);
			Assert.Equal(800, p2.maxhp);
			Assert.Equal(800, p2.hp);

			// Holding pad 1's key moves only player 2. Player 1 stays at -8, the gap stays between
			// 2 and one view width less 1, and the rig centres between them to 3 places.
			Host.setPadKey(1, 4, 1);
			Host.run(6f);
			Host.setPadKey(1, 4, 0);
			float apart = p2.transform.position.x - p1.transform.position.x;
			Assert.Equal(-8f, p1.transform.position.x);
			Assert.InRange(apart, 2f, WatchPlayerBehaviour.getHalfWidth() * 2 - 1f);
			Assert.Equal((p1.transform.position.x + p2.transform.position.x) / 2, rig.position.x, 3);

			// The pad 1 press starts a skill sequence on player 2 only.
			Host.setPadKey(1, 10, 100);
			Host.run(0.1f);
			Host.setPadKey(1, 10, 0);
			Assert.NotNull(p2.GetComponent<SkillSequenceAction>());
			Assert.Null(p1.GetComponent<SkillSequenceAction>());
		} finally {
			Game.useStandardJoy = true;
		}
	}

	/// <summary>
	/// Both fall; pad P's key 24 revives its player for 30 gold while the countdown runs.
	/// </summary>
	static void bothFall(params int[] revive) {
		// Each player is damaged with the other as source, so both fall together. After 1.5 s each
		// listed pad taps key 24 for one frame, and 10 s let the countdown end.
		PlayerControl p1 = Game.playerObject.GetComponent<PlayerControl>();
		PlayerControl p2 = Game.player2Object.GetComponent<PlayerControl>();
		p1.damage(100000, p2.gameObject);
		p2.damage(100000, p1.gameObject);
		Host.run(1.5f);
		foreach (int pad in revive) {
			Host.setPadKey(pad, 24, 100);
			Host.step();
			Host.setPadKey(pad, 24, 0);
		}
		Host.run(10f);
	}

	[Fact]
	public void theCoopCountdownKeepsTwoPlayersWhenBothReviveAndPlaysOnWithTheOneWhoDid() {
		Game.useStandardJoy = false;
		try {
			enter(coop: true);
			// 90 gold pays for two revives at 30 each, leaving 30.
			Bag.gold = 90;
			bothFall(0, 1);
			Assert.Equal(30, Bag.gold);
			Assert.Equal(GamePlayerType.P2, Game.playerType);
			Assert.NotNull(Camera.main.transform.parent.GetComponent<Watch2PlayersBehaviour>());

			// Player 2's object is kept so it can be checked after the second fall.
			GameObject p2 = Game.player2Object;
			// Only pad 1 revives this time: gold drops to 0, player 1's object is gone and
			// Game.playerType becomes P1.
			bothFall(1);
			Assert.Equal(0, Bag.gold);
			Assert.True(Game.playerObject == null);
			Assert.Equal(GamePlayerType.P1, Game.playerType);
			// The waves go on for player 2 alone.
			Host.run(3f);
			Assert.True(p2 != null && p2.GetComponent<PlayerControl>().hp > 0);
		} finally {
			Game.useStandardJoy = true;
		}
	}
}
