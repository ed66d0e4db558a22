/*
 * Each test boots the game with start(), advances the simulated clock with Host.run, then checks
 * the loaded level, the config tables, panel state or saved values. The save test writes state,
 * calls restart(), overwrites the same values in memory by hand and boots again. Its assertions
 * therefore pass only on what Config.saveFile wrote and the next boot read back.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Start-up (J1), saved data (J3) and the title screen (J9).
/// </summary>
public class StartTests : GameTest {
	/// <summary>
	/// Two seconds after boot the title panel is up, but input there counts only after two more.
	/// </summary>
	void start() {
		Scenes.boot();
		Host.run(2f);
	}

	[Fact]
	public void startupLoadsTheTablesAndOpensTheTitle() {
		// Before its first track has loaded, the music manager has no source and still answers.
		MusicManager.prepare();
		// getVolume reads 0 after setVolume(0.5) and then stop(), so stop leaves the volume at
		// zero.
		MusicManager.getInstance().setVolume(0.5f);
		MusicManager.getInstance().stop();
		Assert.Equal(0f, MusicManager.getInstance().getVolume());
		start();
		Assert.Equal("LoginScene", Host.loadedLevel);
		Assert.NotNull(SceneMapConfig.findById("101"));
		Assert.NotNull(SkillConfig.findSkill("10100"));
		Assert.True(UIContainer.getInstance().isPanelActive("EnterPanel"));

		// A url missing from the resource table is dropped, and the loads queued after it go on.
		Object loaded = null;
		// The callback keeps only the last resource it is given, so a name of vs shows that the
		// second load finished after the first was dropped.
		ResourceHelper.Instantiate("none", "effect/none", (name, res) => loaded = res);
		ResourceHelper.Instantiate("vs", "effect/vs", (name, res) => loaded = res);
		Host.run(0.5f);
		Assert.Equal("vs", loaded.name);
	}

	[Fact]
	public void savedDataComesBackAfterARestart() {
		start();
		Bag.gold = 321;
		Bag.updateCount(ItemType.Mp, 4);
		Bag.setEquipBuyed("11");
		Bag.setEquipEquiped("11", true, 1, 3);
		Bag.open_careers = 3;
		Config.music = false;
		ActivateCode.lastCode = "012345670123";
		Config.saveFile();

		restart();
		Bag.init();
		Config.music = true;
		ActivateCode.lastCode = string.Empty;
		start();

		Assert.Equal(321, Bag.gold);
		Assert.Equal(4, Bag.findByType(ItemType.Mp).count);
		Equip equip = Bag.findEquipById("11");
		Assert.True(equip.buyed && equip.equip);
		Assert.Equal(3, equip.qianghua);
		Assert.Equal(3, Bag.open_careers);
		Assert.False(Config.music);
		Assert.Equal("012345670123", ActivateCode.lastCode);
	}

	[Fact]
	public void titleShowsTheVersionAndTakesInputOnlyAfterTheLogo() {
		start();
		GameObject enter = GameObject.Find("EnterPanel");
		Assert.EndsWith("v" + Config.version, enter.transform.Find("VersionLabel").GetComponent<UILabel>().text);
		press(KeyCode.Return);
		Assert.True(UIContainer.getInstance().isPanelActive("EnterPanel"));

		Host.run(2f);
		press(KeyCode.Return);
		Host.run(1.5f);
		Assert.False(UIContainer.getInstance().isPanelActive("EnterPanel"));
		Assert.True(UIContainer.getInstance().isPanelActive("ModePanel"));
	}

	[Fact]
	public void escapeAtTheTitleQuits() {
		start();
		Host.run(2f);
		press(KeyCode.Escape);
		Assert.True(Host.quitRequested);
	}
}
