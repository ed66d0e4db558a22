/*
 * Drives the game headless from boot: each fight test reaches a stage by key presses through
 * enterStage, then advances frames with Host and checks monsters, the player, HUD labels and the
 * save file. runUntil is the shared polling loop that steps frames until a condition holds or its
 * budget runs out, and fight builds on it by pressing a pad key at a steady rhythm. Pad presses go
 * through Host.setPadKey, which Vallevex's SdkUtil.getkeyData reads back, so the game sees them as
 * real pad input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The fight in a challenge stage (J25 to J31, J35): waves, monster AI, player control and skills, rage,
/// items, hits, drops, death. Each test enters the stage from the title with Return, as a player does.
/// </summary>
public class FightTests : GameTest {
	public FightTests() {
		// A fixed seed makes UnityEngine.Random draw the same sequence each run, so the AI and
		// drop rolls the asserts rely on repeat.
		UnityEngine.Random.seed = 8;
		InputPad.use_lrt_ticket = 0;
	}

	/// <summary>
	/// Title, mode, character and stage select by Return; the hooks run at the title, the character
	/// select and the stage select.
	/// </summary>
	static PlayerControl enterStage(Action atTitle = null, Action atCharacters = null, Action atCopies = null) {
		// Each Return is followed by a wait so the next screen is up before the next press; the
		// closing 8 s lets the stage load and its first wave appear before the player component is
		// returned.
		Scenes.boot();
		Host.run(3f);
		atTitle?.Invoke();
		press(KeyCode.Return);
		Host.run(1.5f);
		press(KeyCode.Return);
		Host.run(1.5f);
		atCharacters?.Invoke();
		press(KeyCode.Return);
		Host.run(2f);
		atCopies?.Invoke();
		press(KeyCode.Return);
		Host.run(8f);
		return Game.playerObject.GetComponent<PlayerControl>();
	}

	/// <summary>
	/// A pad key of pad 0 held for one frame.
	/// </summary>
	static void pad(int key) {
		// The value goes to 100 and back to 0, with a step after each, so the game reads the key
		// as nonzero on exactly one frame.
		Host.setPadKey(0, key, 100);
		Host.step();
		Host.setPadKey(0, key, 0);
		Host.step();
	}

	/// <summary>
	/// L1, L2, R1 and R2 share a 0.3 s guard.
	/// </summary>
	static void shoulder(int key) {
		// The wait after the press keeps the next shoulder press from falling inside the shared
		// guard and being ignored.
		pad(key);
		Host.run(0.3f);
	}

	static bool runUntil(Func<bool> done, float seconds, Action eachFrame = null) {
		// The loop counts 1/30 s per step and checks done before each step, so a 0.2 s budget
		// gives about six frames; done is checked once more after the loop, so a condition met on
		// the last frame still counts, and a timeout returns false for the caller to assert.
		for (float t = 0; t < seconds && !done(); t += 1f / 30f) {
			Host.step();
			eachFrame?.Invoke();
		}
		return done();
	}

	/// <summary>
	/// Presses the key every 0.4 s until done.
	/// </summary>
	static bool fight(Func<bool> done, float seconds, int key = 10, Action eachFrame = null) {
		// next starts at 0, so the first frame presses at once, then one press every 12 counted
		// frames; pad's own two steps are not counted, so more frames pass than seconds suggests.
		float next = 0;
		return runUntil(done, seconds, () => {
			eachFrame?.Invoke();
			if ((next -= 1f / 30f) <= 0) {
				next = 0.4f;
				pad(key);
			}
		});
	}

	static MonsterControl[] monsters() {
		// An entry is null when a Monster-tagged object has no MonsterControl.
		return GameObject.FindGameObjectsWithTag("Monster").Select(m => m.GetComponent<MonsterControl>()).ToArray();
	}

	static Transform find(string path) {
		GameObject go = GameObject.Find(path);
		return go == null ? null : go.transform;
	}

	static string label(string path) {
		return find(path).GetComponent<UILabel>().text;
	}

	string saved() {
		// Reads the save file under GameTest's saveDir; File.ReadAllText throws if the game has
		// not written it yet.
		return File.ReadAllText(Path.Combine(saveDir, "gamedata.xml"));
	}

	[Fact]
	public void wavesAppearAtOnceThenOneByOneFromTheShellAndBody() {
		enterStage();
		MonsterControl[] first = monsters();
		Assert.Equal(new[] { "[1]小兵", "[1]小兵" }, first.Select(m => m.name));
		Assert.All(first, m => Assert.NotNull(m.transform.Find("body").GetComponent<Animation>().GetClip("attack1")));
		// The first wave's FSMs are created a while after the monsters appear, so the test waits
		// for them before checking pose and hp.
		Assert.True(runUntil(() => first.All(m => m.fsm != null), 6f));
		Assert.All(first, m => Assert.Equal(0f, m.transform.Find("body").localPosition.y));
		Assert.Equal(300, first[0].hp);

		Assert.True(fight(() => monsters().Any(m => m.name == "[2]精英"), 40f));
		// Unity's == makes a destroyed monster equal null, so each first-wave monster must be
		// either gone or at 0 hp.
		Assert.All(first, m => Assert.True(m == null || m.hp == 0));
	}

	[Fact]
	public void anInRangeBatchWaitsForPlayerOne() {
		enterStage(atCopies: () => {
			press(KeyCode.RightArrow);
			Host.run(1.5f);
		});
		// RightArrow at the stage select moves the choice to the stage with id 201.
		Assert.Equal(201, Zone.stage.id);
		Host.run(4f);
		Assert.Empty(monsters());
		// Until the player walks right, no monster appears; holding Axis 1 moves the player past x
		// = -4 and releases a single monster.
		Host.setAxis("Axis 1", 1);
		Assert.True(runUntil(() => monsters().Length == 1, 3f));
		Assert.True(Game.playerObject.transform.position.x > -4f);
	}

	[Fact]
	public void monstersWalkAttackAreKnockedBackLaunchedFallAndDie() {
		PlayerControl p = enterStage();
		MonsterControl[] first = monsters();
		HashSet<string> seen = new HashSet<string>();
		// Records each FSM state class the first wave enters on any frame, so short states such as
		// a fall are not missed.
		Action watch = () => {
			foreach (MonsterControl m in first) {
				if (m != null && m.fsm != null && m.fsm.current() != null) {
					seen.Add(m.fsm.current().GetType().Name);
				}
			}
		};
		// Waiting for the player to be hurt first makes sure an attack state was seen before the
		// fight kills the monsters.
		Assert.True(runUntil(() => p.hp < p.maxhp, 10f, watch));
		Assert.True(fight(() => first.All(m => m == null), 40f, 10, watch));
		Assert.Superset(new HashSet<string> { "MonsterFSMStandState", "MonsterFSMWalkState", "MonsterFSMAttackState",
			"MonsterFSMHurtBackState", "MonsterFSMFloatState", "MonsterFSMFallState", "MonsterFSMDeadState" }, seen);
	}

	[Fact]
	public void playerWalksWithinTheGridAndASkillRunsItsAtoms() {
		PlayerControl p = enterStage();
		// Holding Axis 2 at -1 for a second walks the player to the grid edge; z must stay inside
		// the band.
		Host.setAxis("Axis 2", -1);
		Host.run(1f);
		Assert.True(p.anim.IsPlaying("move"));
		Assert.InRange(p.transform.position.z, 1.5f, 2.06f);
		Host.setAxis("Axis 2", 0);

		// A one-frame joystick press starts the skill; its mana cost shows at once, its animation,
		// effect and sound a little later.
		Host.setKey(KeyCode.JoystickButton1, true);
		Host.step();
		Host.setKey(KeyCode.JoystickButton1, false);
		Host.step();
		Assert.Equal(90, p.mp);
		Host.run(0.2f);
		Assert.True(p.anim.IsPlaying("skill1"));
		Assert.NotNull(GameObject.Find("slash(Clone)"));
		Assert.Equal("slash", p.audio.clip.name);
		// The sequence removes its components when done, after which walking works again.
		Assert.True(runUntil(() => p.GetComponent<SkillSequenceAction>() == null, 2f));
		Assert.Null(p.GetComponent<BaseSkillAction>());
		float x = p.transform.position.x;
		Host.setAxis("Axis 1", 1);
		Host.run(0.3f);
		Assert.True(p.transform.position.x > x);
	}

	[Fact]
	public void aDifferentKeyWaitsForTheCoolDownTheSameKeyChainsAndTooLittleManaRefuses() {
		PlayerControl p = enterStage();
		// With mp at 20, key 13 starts nothing and spends nothing; keys 11 and 10 then leave skill
		// 10101 running at a cost of 10.
		p.mp = 20;
		pad(13);
		Assert.Null(p.GetComponent<SkillSequenceAction>());
		Assert.Equal(20, p.mp);
		pad(11);
		pad(10);
		Assert.Equal("10101", p.GetComponent<SkillSequenceAction>().skill_id);
		Assert.Equal(10, p.mp);
		Assert.True(runUntil(() => p.GetComponent<SkillSequenceAction>().skill_id == "10100", 1f));

		Assert.True(runUntil(() => p.GetComponent<SkillSequenceAction>() == null, 2f));
		// After the sequence ends, two quick presses of key 10 chain into its second step, playing
		// attack2.
		pad(10);
		pad(10);
		Assert.True(runUntil(() => p.anim.IsPlaying("attack2"), 1f));
		Assert.Equal(1, p.GetComponent<SkillSequenceAction>().step);
	}

	[Fact]
	public void aProjectileKnocksItsTargetBack() {
		// Opening three careers at the title and nudging Axis 1 at the character select picks
		// vocation 2, whose key 13 fires a bolt.
		PlayerControl p = enterStage(() => Bag.open_careers = 3, () => {
			Host.setAxis("Axis 1", 1);
			Host.run(0.1f);
			Host.setAxis("Axis 1", 0);
			Host.run(1f);
		});
		Assert.Equal(2, Game.player.getVocation());
		runUntil(() => monsters().Any(m => m.fsm != null), 6f);
		pad(13);
		// The bolt flies right at its configured scale.
		Assert.True(runUntil(() => find("fireball(Clone)") != null, 1f));
		Assert.Equal(Vector3.one * 1.5f, find("fireball(Clone)").localScale);
		Func<MonsterControl> hit = () => monsters().FirstOrDefault(m => m.fsm != null && m.fsm.current() is MonsterFSMHurtBackState);
		Assert.True(runUntil(() => hit() != null, 3f));
		MonsterControl knocked = hit();
		float x = knocked.transform.position.x;
		Host.run(0.25f);
		Assert.True(knocked.transform.position.x > x + 0.5f);
		// (50 * 2.0 + 50) * 1.5: a player's cri 10 against level 1 always crits.
		Assert.Equal(300 - 225, knocked.hp);
	}

	[Fact]
	public void rageNeedsAHundredThenHitsHarderAndTakesLess() {
		PlayerControl p = enterStage(() => Bag.updateCount(ItemType.Angry, 2));
		// Two rage items and these presses leave rage at 50, which does not start it; the next use
		// fills the bar and shows the Angry icon.
		shoulder(16);
		shoulder(16);
		shoulder(15);
		shoulder(17);
		Assert.Equal(50, p.angry);
		Assert.False(p.isInAngry);
		shoulder(15);
		Assert.True(find("HpPanel/Panel/Angry").gameObject.activeSelf);
		// A standard pad's R2 is its trigger axis.
		Host.setAxis("Axis 8", 1);
		Host.step();
		Host.setAxis("Axis 8", 0);
		Host.step();
		Host.run(0.3f);
		Assert.True(p.isInAngry);
		Assert.NotNull(p.GetComponent<AngryBuff>());
		Assert.NotNull(p.transform.Find("baoqi"));
		Host.run(1.9f);
		Assert.Equal(96, p.angry);

		Assert.True(runUntil(() => p.hp < p.maxhp, 10f));
		// One or both soldiers hit in the same frame, each for ceil(37 * 0.7).
		Assert.Equal(0, (p.maxhp - p.hp) % 26);
		Host.run(1f);
		Assert.True(fight(() => monsters().Any(m => m.hp < m.maxhp), 5f));
		// ceil(105 * 1.5), where 105 is A's (60 + 10) crit.
		Assert.Contains(300 - 158, monsters().Select(m => m.hp));
	}

	[Fact]
	public void itemsAreChosenUsedCountedAndSaved() {
		// Two HP items and one attack item are put in the bag at the title, before the stage
		// loads.
		PlayerControl p = enterStage(() => {
			Bag.updateCount(ItemType.Hp, 2);
			Bag.updateCount(ItemType.Atk, 1);
		});
		// Using the selected HP item raises hp from 500 to 800 and saves its count as 1.
		p.hp = 500;
		shoulder(15);
		Assert.Equal(800, p.hp);
		Assert.Equal("x1", label("HpPanel/Panel/Good/Label"));
		Assert.Contains("<string>1,1</string>", saved());

		// Three presses of key 14 move the choice to icon 04, the attack item.
		shoulder(14);
		shoulder(14);
		shoulder(14);
		Assert.Equal("04", find("HpPanel/Panel/Good/Panel/Icon").GetComponent<UISprite>().spriteName);
		shoulder(15);
		Assert.Equal(80, p.atk);
		Assert.Contains("<string>4,0</string>", saved());
		Host.run(1.2f);
		Transform buff = find("HpPanel/Panel/BuffList/Buff");
		Assert.Equal("03", buff.Find("Panel/Icon").GetComponent<UISprite>().spriteName);
		Assert.Equal("119秒", buff.Find("Label").GetComponent<UILabel>().text);

		// The attack item's count is now 0, as saved, so this press adds no second buff and atk
		// stays 80.
		pad(15);
		Assert.Equal(80, p.atk);
		Assert.Single(p.GetComponents<AttrBuff>());

		// A standard pad's R1 trigger axis steps once per 0.3 s while held.
		Host.run(0.3f);
		// Holding Axis 9 for 0.2 s steps the choice once, wrapping to 0 after the last item.
		int sel = HpPanel.instance.P1Selected;
		Host.setAxis("Axis 9", 1);
		Host.run(0.2f);
		Host.setAxis("Axis 9", 0);
		Assert.Equal((sel + 1) % ItemConfig.getInstance().getAll().Length, HpPanel.instance.P1Selected);
	}

	[Fact]
	public void hitsShowNumbersComboHurtEffectsAndTheLowHpOverlay() {
		PlayerControl p = enterStage();
		Assert.True(runUntil(() => p.hp < p.maxhp, 10f));
		Func<UILabel[]> numbers = () => find("HUDPanel").GetComponentsInChildren<DamagePanel>().Select(d => d.transform.Find("Label").GetComponent<UILabel>()).ToArray();
		// The damage labels together account for every hp point the player has lost.
		Assert.True(runUntil(() => numbers().Sum(l => int.Parse(l.text)) == p.maxhp - p.hp, 0.2f));
		Assert.All(numbers(), l => Assert.Equal(new Color(0.7f, 0, 0), l.color));
		Assert.True(runUntil(() => p.transform.Find("effect/effect") != null, 0.3f));

		Assert.True(fight(() => ComboPanel.instance.combo > 0, 10f));
		MonsterControl hit = monsters().First(m => m.hp < m.maxhp);
		Assert.Equal(ComboPanel.instance.combo + "H", label("ComboPanel/Label"));
		Assert.Equal((float)hit.hp / hit.maxhp, find("HpPanel/Panel3/HpBar").GetComponent<UISlider>().value);
		Assert.Equal("monster_1_small", find("HpPanel/Panel3/Head/Icon").GetComponent<UISprite>().spriteName);
		Assert.True(runUntil(() => numbers().Any(l => l.color == new Color(0.8f, 0.8f, 0) && l.text == (hit.maxhp - hit.hp).ToString()), 0.2f));
		Assert.True(runUntil(() => hit.transform.Find("effect/effect") != null, 0.3f));

		// Setting hp to a tenth of its maximum and stepping two frames lets the low-hp overlay
		// switch on in red.
		p.hp = p.maxhp / 10;
		Host.step();
		Host.step();
		SpriteRenderer overlay = find("CameraObject/Sy/sy").GetComponent<SpriteRenderer>();
		Assert.True(overlay.enabled);
		Assert.Equal(1f, overlay.color.r);
	}

	[Fact]
	public void computeDamageAddsTheSkillRatioLessDefenceAndCritsByLevel() {
		// Bare components, with no stage, test computeDamage by itself.
		BaseControl attacker = new GameObject("a").AddComponent<BaseControl>();
		BaseControl target = new GameObject("t").AddComponent<BaseControl>();
		attacker.atk = 60;
		attacker.atk_added = 10;
		target.defend = 20;
		target.def_added = 5;
		bool cri;
		// 70 * 1.2 + 20 - 25; no skill row: 70 - 25; below 0: none, and more defence never hurts more.
		Assert.Equal(79, attacker.computeDamage(target, "10101", out cri));
		Assert.False(cri);
		Assert.Equal(45, attacker.computeDamage(target, "nothing", out cri));
		target.defend = 500;
		Assert.Equal(0, attacker.computeDamage(target, "10101", out cri));

		target.defend = 20;
		// Crit chance cri / level / 10: certain at level 1 (79 * 1.5), one in a thousand at level 1000.
		attacker.cri = 10;
		Assert.Equal(118, attacker.computeDamage(target, "10101", out cri));
		Assert.True(cri);
		target.level = 1000;
		Assert.Equal(79, attacker.computeDamage(target, "10101", out cri));
	}

	[Fact]
	public void aDropWithinTwoUnitsIsPickedUpAndItsGoldSaved() {
		PlayerControl p = enterStage();
		// A seed whose first two draws pass createDrop's 60% no-drop and pick gold.
		int seed = 1;
		// Finds the first seed whose first two draws pass createDrop's 60% no-drop roll and pick
		// gold; reseeding before each call makes both drops gold.
		while (true) {
			UnityEngine.Random.seed = seed;
			if (UnityEngine.Random.Range(0, 100) >= 60 && UnityEngine.Random.Range(0, 100) < 70) {
				break;
			}
			seed++;
		}
		int zoneGold = Zone.gold;
		UnityEngine.Random.seed = seed;
		// The drop 3 units away stays on the ground, while the one 1.5 units away is picked up,
		// adding 1 gold to the bag, the zone and the save.
		Zone.instance.createDrop(101, p.transform.position + new Vector3(0, 0, 3f));
		UnityEngine.Random.seed = seed;
		Zone.instance.createDrop(101, p.transform.position + new Vector3(1.5f, 0, 0));
		Host.run(1f);
		Assert.Equal(1, Bag.gold);
		Assert.Equal(zoneGold + 1, Zone.gold);
		Assert.Contains("<gold>1</gold>", saved());
		Assert.Equal("+金币:1", label("HUDPanel/GoldPanel/Label"));
		Host.run(1.5f);
		// After the gold notice times out, only the far drop remains under Drop.
		Assert.Equal(1, find("Drop").childCount);
		Assert.Null(find("HUDPanel/GoldPanel"));
	}

	[Fact]
	public void deathCountsDownRevivesForThirtyGoldAndFailsToTheTitle() {
		// With 40 gold, the first revive on key 24 during the countdown costs 30 and restores full
		// hp.
		PlayerControl p = enterStage(() => Bag.gold = 40);
		p.hp = 1;
		Assert.True(runUntil(() => p.hp == 0 && find("HpPanel/Join/3") != null, 10f));
		Host.setPadKey(0, 24, 100);
		Host.step();
		Host.setPadKey(0, 24, 0);
		Assert.Equal(p.maxhp, p.hp);
		Assert.Equal(10, Bag.gold);
		Assert.Contains("<gold>10</gold>", saved());
		Assert.Null(find("HpPanel/Join/3"));

		// The second death finds only 10 gold, so key 24 is refused and the countdown runs out.
		p.hp = 1;
		Assert.True(runUntil(() => p.hp == 0, 10f));
		pad(24);
		Assert.Equal(0, p.hp);
		string counts = "";
		// A digit is appended only when it differs from the last one recorded, so a full countdown
		// reads 876543210 before the failure panel and the return to the title.
		Assert.True(runUntil(() => UIContainer.getInstance().isPanelActive("CopyResultPanel"), 12f, () => {
			string c = find("HpPanel/Join/Counter") == null ? "" : label("HpPanel/Join/Counter");
			if (c != "" && !counts.EndsWith(c)) {
				counts += c;
			}
		}));
		Assert.Equal("876543210", counts);
		Assert.True(runUntil(() => find("CopyResultPanel/Failure") != null, 0.2f));
		Assert.True(runUntil(() => Host.loadedLevel == "LoginScene", 7f));
	}
}
