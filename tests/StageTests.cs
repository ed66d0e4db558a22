/*
 * Walks from the title into the first copy and checks the stage select, the loading panel, the
 * built stage with its zone, portal, walk grid, camera and parallax, the HUD, and the pause menu
 * with its exits. toStageSelect presses Return three times with waits between. enterStage steps
 * frame by frame until the HUD is open and, unless told otherwise, the intro panel has closed.
 * pauseOption opens pause and moves down to the wanted option.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Stage select (J21), loading and the intro (J22, J23), building a stage (J24), the HUD (J32) and pause (J37),
/// played from the title in Challenge mode with the first career.
/// </summary>
public class StageTests : GameTest {
	void toStageSelect() {
		Scenes.boot();
		Host.run(3f);
		press(KeyCode.Return);
		Host.run(2f);
		press(KeyCode.Return);
		Host.run(2f);
		press(KeyCode.Return);
		Host.run(3f);
	}

	void toStage() {
		toStageSelect();
		enterStage();
	}

	// Enters the chosen copy and waits until the fight panels are open and, with intro, the intro has closed.
	void enterStage(bool intro = true) {
		Host.press(KeyCode.Return);
		// Counted in frames and capped at 300; with intro false the wait ends as soon as the HUD
		// is open.
		for (int i = 0; i < 300 && (!active("HUDPanel") || intro && active("StartupPanel")); i++) {
			Host.step();
		}
	}

	// Opens the pause menu and takes option n (1..6) with a one-frame Return.
	void pauseOption(int n) {
		// Pause opens on option 1, so n-1 Downs reach option n.
		press(KeyCode.Escape);
		for (int i = 1; i < n; i++) {
			press(KeyCode.DownArrow);
		}
		Host.press(KeyCode.Return);
		Host.run(0.5f);
	}

	static string label(string path) {
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	static string sprite(string path) {
		return GameObject.Find(path).GetComponent<UISprite>().spriteName;
	}

	static bool active(string panel) {
		return UIContainer.getInstance().isPanelActive(panel);
	}

	[Fact]
	public void stageSelectEntersTheChosenCopyAtItsFirstStage() {
		toStageSelect();
		Assert.Equal("SelectCopyScene", Host.loadedLevel);
		Assert.Equal("黑森林", label("CopyPanel/PanelTop/NameLabel/Value"));
		// Right moves to the second copy and shows its grid entry 2.
		press(KeyCode.RightArrow);
		Host.run(1.5f);
		Assert.Equal("熔岩城", label("CopyPanel/PanelTop/NameLabel/Value"));
		Assert.True(GameObject.Find("CopyPanel/Grid/2").activeSelf);

		// Entering loads MainScene and hands copy "2" and its first stage, 201, to LoadingPanel.
		Host.press(KeyCode.Return);
		Host.run(2f);
		Assert.Equal("MainScene", Host.loadedLevel);
		Assert.Equal("2", LoadingPanel.tollgate.id);
		Assert.Equal(201, LoadingPanel.tollgateStage.id);
	}

	[Fact]
	public void stageSelectStopsAtBothEndsAndEscapeGoesToTheTitle() {
		toStageSelect();
		// Left at the first copy and a second Right at the last both leave the choice unchanged.
		press(KeyCode.LeftArrow);
		Host.run(1.5f);
		Assert.Equal("黑森林", label("CopyPanel/PanelTop/NameLabel/Value"));
		press(KeyCode.RightArrow);
		Host.run(1.5f);
		press(KeyCode.RightArrow);
		Host.run(1.5f);
		Assert.Equal("熔岩城", label("CopyPanel/PanelTop/NameLabel/Value"));

		press(KeyCode.Escape);
		Assert.Equal("LoginScene", Host.loadedLevel);
	}

	[Fact]
	public void loadingFillsTheBarBuildsTheStageAndPlaysTheIntro() {
		toStageSelect();
		// At 2 s the bar is empty, the cover has a texture, no stage exists, and the shop is
		// loaded but closed. By 3 s the bar is full and the stage is built; the fight panels and
		// the intro follow, and the intro's vs object goes once it closes.
		Host.press(KeyCode.Return);
		Host.run(2f);
		UISlider bar = GameObject.Find("LoadingPanel/Progress Bar").GetComponent<UISlider>();
		Assert.Equal(0f, bar.value);
		Assert.NotNull(GameObject.Find("LoadingPanel/Panel/Cover").GetComponent<UITexture>().mainTexture);
		Assert.Null(GameObject.Find("Stage"));
		Assert.True(UIContainer.getInstance().getAllPanels().ContainsKey("ShopPanel"));
		Assert.False(active("ShopPanel"));

		Host.run(1f);
		Assert.Equal(1f, bar.value);
		Assert.NotNull(GameObject.Find("Stage"));

		Host.run(1f);
		Assert.False(active("LoadingPanel"));
		Assert.True(active("StartupPanel") && active("HpPanel") && active("HUDPanel") && active("ComboPanel"));
		Host.run(1f);
		Assert.NotNull(GameObject.Find("StartupPanel/vs/vs"));

		Host.run(3f);
		Assert.False(active("StartupPanel"));
		Assert.Null(GameObject.Find("vs"));
	}

	[Fact]
	public void theStageHoldsTheZoneNpcsWalkGridAndAWatchedPlayer() {
		toStage();
		Assert.Equal("101", GameObject.Find("Stage").GetComponent<Zone>().scene.id);
		NpcControl portal = GameObject.Find("_Npc").GetComponentInChildren<NpcControl>();
		Assert.Equal("传送门", portal.npc_template.name);
		// The portal stays hidden at zero scale and disabled until the stage is cleared.
		Assert.Equal(Vector3.zero, portal.transform.localScale);
		Assert.False(portal.enabled);
		ScrollRpgToolBehaviour grid = GameObject.Find("Tile").GetComponent<ScrollRpgToolBehaviour>();
		Assert.Equal(16, grid.grid.row);
		Assert.Equal(80, grid.grid.col);

		GameObject player = GameObject.Find("Player");
		Assert.Equal(GamePlayerType.P1, player.GetComponent<PlayerControl>().playerType);
		Assert.NotNull(player.GetComponent<InputPad>());
		Assert.Equal(-8f, player.transform.position.x);
		// Inside a stage, game time runs at 1.15.
		Assert.Equal(1.15f, Time.timeScale);

		Transform camera = Camera.main.transform.parent;
		Assert.True(camera.GetComponent<WatchPlayerBehaviour>().enabled);
		// One second of walking right moves the player past -7, and the watching camera sits at
		// the player's x.
		Host.setAxis("Axis 1", 1);
		Host.run(1f);
		Host.setAxis("Axis 1", 0);
		Assert.True(player.transform.position.x > -7f);
		Assert.Equal(player.transform.position.x, camera.position.x);
		// The far layer (speed_ratio 0.5) takes its share of the 80-cell map (20.608) less the 15-unit view.
		Assert.Equal(player.transform.position.x / 20.608f * 0.5f * (20.608f - 15f), GameObject.Find("Stage/far").transform.localPosition.x, 3);
	}

	[Fact]
	public void aStageWithTheHpCharmShowsItsBuffAndAddsItsHp() {
		toStageSelect();
		// Buying and equipping item 11 before entering gives the player a body_buff child and 200
		// added HP; the bar then shows hp over maxhp.
		Bag.setEquipBuyed("11");
		Bag.setEquipEquiped("11", true, 1, 1);
		enterStage();
		PlayerControl player = Game.playerObject.GetComponent<PlayerControl>();
		Assert.NotNull(player.transform.Find("body_buff"));
		Assert.Equal(200, player.hp_added);
		Assert.Equal(player.hp / (float)player.maxhp, GameObject.Find("HpPanel/Panel/HpBar").GetComponent<UISlider>().value);
	}

	[Fact]
	public void hudShowsThePlayerTheGoldTheStageNumberAndBanners() {
		toStageSelect();
		// Gold set before entering shows on the HUD, and the stage reads 1/2 with player 2's panel
		// hidden.
		Bag.gold = 120;
		enterStage();
		Assert.Equal(1f, GameObject.Find("HpPanel/Panel/HpBar").GetComponent<UISlider>().value);
		Assert.Equal(1f, GameObject.Find("HpPanel/Panel/MpBar").GetComponent<UISlider>().value);
		Assert.Equal("cat_small", sprite("HpPanel/Panel/Head/Icon"));
		Assert.Equal("cat_1", sprite("HpPanel/Panel/Name/Sprite"));
		Assert.False(GameObject.Find("HpPanel").transform.Find("Panel2").gameObject.activeSelf);
		Assert.Equal("120", label("HpPanel/GoldLabel"));
		Assert.Equal("1/2", label("HpPanel/RoundPanel/Label"));
		// Banners follow their owners under HUDPanel; the monsters' come with the first wave.
		Host.run(3f);
		TitleBannerPanel banner = GameObject.Find("HUDPanel").GetComponentInChildren<TitleBannerPanel>();
		Assert.Equal("小兵", banner.transform.Find("Label").GetComponent<UILabel>().text);
	}

	[Fact]
	public void pauseStopsTheWavesAndTheMenuResumesThem() {
		toStageSelect();
		// Skipping the intro wait lets Home pause at once: time stops, the zone is disabled, and
		// after 3 s no wave has spawned.
		enterStage(false);
		press(KeyCode.Home);
		Assert.True(active("PausePanel"));
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Zone.instance.enabled);
		Assert.True(GameObject.Find("HpPanel/ConfirmTips").activeSelf);
		Host.run(3f);
		Assert.Null(GameObject.Find("_Monster"));

		// Up from the first option wraps to the last, and only one option is lit.
		press(KeyCode.UpArrow);
		Assert.True(GameObject.Find("PausePanel/Grid/Option06").GetComponent<UIToggle>().value);
		Assert.False(GameObject.Find("PausePanel/Grid/Option01").GetComponent<UIToggle>().value);
		// Down from option 6 wraps to option 1, and Return resumes; 3 s later the first wave is
		// up.
		press(KeyCode.DownArrow);
		Host.press(KeyCode.Return);
		Host.run(3f);
		Assert.False(active("PausePanel"));
		Assert.True(Zone.instance.enabled);
		Assert.Equal(1f, Time.timeScale);
		Assert.NotNull(GameObject.Find("_Monster"));
	}

	[Fact]
	public void shopAndSettingsFromPauseComeBackToTheStage() {
		toStage();
		// Option 2 opens the shop with the zone stopped; Escape closes it and the zone runs again.
		pauseOption(2);
		Assert.True(active("ShopPanel"));
		Assert.False(Zone.instance.enabled);
		press(KeyCode.Escape);
		Assert.False(active("ShopPanel"));
		Assert.True(Zone.instance.enabled);

		// Option 5 opens settings; two Downs and Return close it and resume the zone.
		pauseOption(5);
		Assert.True(active("SettingPanel"));
		press(KeyCode.DownArrow);
		press(KeyCode.DownArrow);
		Host.press(KeyCode.Return);
		Host.run(0.5f);
		Assert.False(active("SettingPanel"));
		Assert.True(Zone.instance.enabled);
	}

	[Fact]
	public void pauseLeavesForStageSelectOrTheTitle() {
		toStage();
		// Option 3 leaves for the stage select, and option 4, from a fresh stage, leaves for the
		// title.
		pauseOption(3);
		Assert.Equal("SelectCopyScene", Host.loadedLevel);

		enterStage();
		pauseOption(4);
		Assert.Equal("LoginScene", Host.loadedLevel);
	}

	[Fact]
	public void quitAsksFirstAndCancelResumes() {
		toStage();
		// Option 6 asks first. Escape cancels with no quit request and resumes the zone, while
		// Return at a second ask requests the quit.
		pauseOption(6);
		Assert.True(active("MessagePanel"));
		press(KeyCode.Escape);
		Assert.False(Host.quitRequested);
		Assert.True(Zone.instance.enabled);

		pauseOption(6);
		Host.press(KeyCode.Return);
		Host.run(0.5f);
		Assert.True(Host.quitRequested);
	}
}
