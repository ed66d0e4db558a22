/*
 * Plays the menus from the title with key presses, stick pushes and clicks, then checks panels,
 * sprites, labels and the static state they set: Game's mode and player type, Bag's gold,
 * ActivateCode, Config and MessagePanel's delegates. toModes and toCharacters walk to the mode
 * select and the character select, and each asserts that it arrived. The label and sprite helpers
 * use GameObject.Find on full paths, while panel looks panels up by name in the UI container.
 */
using Schemas;
using UnityEngine;
using Xunit;

/// <summary>
/// The menus: mode select (J10), activation code (J11), character select 1P (J12) and 2P/VS (J13),
/// settings (J19) and the confirm dialog (J20).
/// </summary>
public class MenuTests : GameTest {
	static UIContainer ui { get { return UIContainer.getInstance(); } }

	static Transform panel(string name) {
		return ui.getAllPanels()[name].transform;
	}

	static string label(string path) {
		// GameObject.Find only sees active objects, so these helpers fail when the path's panel is
		// closed.
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	static string sprite(string path) {
		return GameObject.Find(path).GetComponent<UISprite>().spriteName;
	}

	/// <summary>
	/// From the title to the mode select, as a player gets there.
	/// </summary>
	void toModes() {
		Scenes.boot();
		Host.run(4f);
		press(KeyCode.Return);
		Host.run(1.5f);
		Assert.True(ui.isPanelActive("ModePanel"));
	}

	/// <summary>
	/// Picks a mode (Left/Right presses from the first) and enters the character select.
	/// </summary>
	void toCharacters(KeyCode arrow = KeyCode.None, int presses = 0) {
		toModes();
		for (int i = 0; i < presses; i++) {
			press(arrow);
		}
		press(KeyCode.Return);
		Host.run(2f);
		Assert.True(ui.isPanelActive("SelectCharacterPanel"));
	}

	/// <summary>
	/// Pushes the stick for 0.2 s, then waits 1.2 s before the next step.
	/// </summary>
	static void stick(float v) {
		Host.setAxis("Axis 1", v);
		Host.run(0.2f);
		Host.setAxis("Axis 1", 0);
		Host.run(1.2f);
	}

	[Fact]
	public void modeSelectWrapsAndEntersTheCharacterSelectInThatMode() {
		// The win count is set first to show that entering versus clears it to 0.
		Arena.win1p = 2;
		toModes();
		// One Left from the first mode wraps round. Return then enters the character select in
		// versus with its 2P part shown.
		press(KeyCode.LeftArrow);
		Assert.Equal("fight_normal", sprite("ModePanel/List/Mode3"));
		Assert.Equal("adventurous_press", sprite("ModePanel/List/Mode1"));
		press(KeyCode.Return);
		Host.run(2f);
		Assert.False(ui.isPanelActive("ModePanel"));
		Assert.True(panel("SelectCharacterPanel").Find("2P").gameObject.activeSelf);
		Assert.Equal(GamePlayerType.vs, Game.playerType);
		Assert.Equal(GameModeType.Vs, Game.gameMode);
		Assert.Equal(0, Arena.win1p);
	}

	[Fact]
	public void modeShortcutsOpenTheShopTheCodeTheSettingsAndTheTitle() {
		toModes();
		// Q opens the shop and W the code entry. Escape returns from each, and clicking R2Tips
		// opens the settings.
		press(KeyCode.Q);
		Assert.True(ui.isPanelActive("ShopPanel"));
		press(KeyCode.Escape);
		Assert.True(ui.isPanelActive("ModePanel"));
		press(KeyCode.W);
		Assert.True(ui.isPanelActive("InputCodePanel"));
		Assert.False(ui.isPanelActive("ModePanel"));
		// Escape in the code entry asks first, and Return confirms leaving.
		press(KeyCode.Escape);
		press(KeyCode.Return);
		Assert.True(ui.isPanelActive("ModePanel"));
		Host.click(GameObject.Find("ModePanel/R2Tips"));
		Host.run(0.3f);
		Assert.True(ui.isPanelActive("SettingPanel"));
		Host.click(GameObject.Find("SettingPanel/CloseButton"));
		Host.run(0.3f);
		// Escape at the mode select goes back to the title.
		press(KeyCode.Escape);
		Assert.True(ui.isPanelActive("EnterPanel"));
		Assert.False(ui.isPanelActive("ModePanel"));
	}

	[Fact]
	public void aShortCodeShowsItsMessageGrantsNothingAndEscapeAsksBeforeLeaving() {
		toModes();
		int gold = Bag.gold;
		// S also opens the code entry. Left, Up and X enter three symbols and Q deletes one;
		// Return with two symbols shows the incorrect message without granting gold or storing the
		// code.
		press(KeyCode.S);
		Assert.True(ui.isPanelActive("InputCodePanel"));
		press(KeyCode.LeftArrow);
		press(KeyCode.UpArrow);
		press(KeyCode.X);
		Assert.Equal("X", sprite("InputCodePanel/Code/Item03/Panel/Icon"));
		press(KeyCode.Q);
		Assert.Equal(2, panel("InputCodePanel").Find("Code").childCount);
		press(KeyCode.Return);
		Assert.Equal(StringUtil.ACTIVE_CODE_INCORRECT, label("InputCodePanel/TipsLabel"));
		Assert.Equal(gold, Bag.gold);
		Assert.Equal(string.Empty, ActivateCode.lastCode);

		// Escape asks before leaving, and Return confirms, going back to the mode select.
		press(KeyCode.Escape);
		Assert.Equal("是否放弃输入,返回上一级?", label("MessagePanel/TitleLabel"));
		press(KeyCode.Return);
		Assert.False(ui.isPanelActive("InputCodePanel"));
		Assert.True(ui.isPanelActive("ModePanel"));
	}

	[Fact]
	public void theTwelfthKeyVerifiesAWrongCodeAndLeavesRoomToDelete() {
		toModes();
		int gold = Bag.gold;
		int hp = Bag.findByType(ItemType.Hp).count;
		press(KeyCode.S);
		// Eleven lefts and a right: the last check digit does not match, so this code is wrong.
		for (int i = 0; i < 11; i++) {
			press(KeyCode.LeftArrow);
		}
		press(KeyCode.RightArrow);
		// The twelfth symbol triggers the check without Return.
		Assert.Equal(StringUtil.ACTIVE_CODE_INCORRECT, label("InputCodePanel/TipsLabel"));
		// Up adds nothing beyond 12 symbols, Q deletes one to 11, and no item or gold changes.
		press(KeyCode.UpArrow);
		Assert.Equal(12, panel("InputCodePanel").Find("Code").childCount);
		press(KeyCode.Q);
		Assert.Equal(11, panel("InputCodePanel").Find("Code").childCount);
		Assert.Equal(gold, Bag.gold);
		Assert.Equal(hp, Bag.findByType(ItemType.Hp).count);
		Assert.False(ui.isPanelActive("MessagePanel"));
	}

	[Fact]
	public void onceACodeIsUsedAnotherIsNotChecked() {
		toModes();
		// With a code already used, the panel shows it on opening and refuses any entry with the
		// has-used message.
		ActivateCode.lastCode = "used";
		int gold = Bag.gold;
		press(KeyCode.S);
		Assert.Equal("used", label("InputCodePanel/TipsLabel"));
		press(KeyCode.LeftArrow);
		press(KeyCode.Return);
		Assert.Equal(StringUtil.ACTIVE_CODE_HAS_USED, label("InputCodePanel/TipsLabel"));
		Assert.Equal(gold, Bag.gold);
	}

	[Fact]
	public void settingsAreToggledSavedMutedAndKeptOverARestart() {
		Scenes.boot();
		Host.run(2f);
		ui.activePanel("EnterPanel", false);
		// The extra flags open settings with game time stopped. Return toggles the first option,
		// Down and Return the second, and Down and Return confirm, which closes the panel and
		// restores time.
		ui.activePanel("SettingPanel", true, true, true);
		Host.run(0.3f);
		Assert.Equal(0f, Time.timeScale);
		press(KeyCode.Return);
		press(KeyCode.DownArrow);
		press(KeyCode.Return);
		press(KeyCode.DownArrow);
		press(KeyCode.Return);
		Assert.False(ui.isPanelActive("SettingPanel"));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Config.music);
		Assert.False(Config.sound);
		AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
		Assert.Equal(0f, music.volume);

		// restart keeps the save folder but resets the statics. Setting both to true before boot
		// shows that the saved false values load over them.
		restart();
		Config.music = Config.sound = true;
		Scenes.boot();
		Host.run(2f);
		Assert.False(Config.music);
		Assert.False(Config.sound);
		music = GameObject.Find("Music").GetComponent<AudioSource>();
		Assert.Equal(0f, music.volume);
		ui.activePanel("EnterPanel", false);
		ui.activePanel("SettingPanel", true, true, true);
		Host.run(0.3f);
		Assert.False(GameObject.Find("SettingPanel/List/Option1/Toggle").GetComponent<UIToggle>().value);
		// Turning music back on and confirming sets the music volume to 0.3.
		Host.click(GameObject.Find("SettingPanel/List/Option1/Toggle"));
		Host.click(GameObject.Find("SettingPanel/ConfirmButton"));
		Assert.True(Config.music);
		Assert.Equal(0.3f, music.volume, 3);
	}

	[Fact]
	public void theDialogShowsItsLabelsAndRunsTheDelegateOfTheKey() {
		Scenes.boot();
		Host.run(2f);
		ui.activePanel("EnterPanel", false);
		int confirmed = 0, cancelled = 0;
		// The dialog opens twice with the same labels: Escape runs the cancel delegate, and Return
		// runs the confirm delegate, each exactly once.
		for (int i = 0; i < 2; i++) {
			MessagePanel.title = "标题";
			MessagePanel.confirmButtonTitle = "好";
			MessagePanel.cancelButtonTitle = "不";
			MessagePanel.reset();
			MessagePanel.delegateConfirmButtonClick = delegate() { confirmed++; };
			MessagePanel.delegateCancelButtonClick = delegate() { cancelled++; };
			ui.activePanel("MessagePanel", true, true, true);
			Host.run(0.3f);
			Assert.Equal("标题", label("MessagePanel/TitleLabel"));
			Assert.Equal("好", label("MessagePanel/ConfirmButton/Label"));
			Assert.Equal("不", label("MessagePanel/CancelButton/Label"));
			press(i == 0 ? KeyCode.Escape : KeyCode.Return);
			Assert.False(ui.isPanelActive("MessagePanel"));
		}
		Assert.Equal(1, cancelled);
		Assert.Equal(1, confirmed);
	}

	[Fact]
	public void onePlayerPicksACareerWithWrappingAndEntersTheStageSelect() {
		toCharacters();
		Transform p1 = panel("SelectCharacterPanel").Find("1P");
		Assert.True(p1.gameObject.activeSelf);
		Assert.Equal(1, Game.player.getVocation());
		// Pushing the stick left from career 1 wraps round to career 2.
		stick(-1);
		Assert.Equal(2, Game.player.getVocation());
		Assert.Equal("rat_1", sprite("1P/Panel/Name/Title"));
		Assert.True(p1.Find("SelectFrame/Grid/CharacterListItem01/PlayerFlag").gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("Model/Player/body"));
		Assert.NotEqual("15", label("1P/NoLabel"));
		press(KeyCode.Return);
		Host.run(1.5f);
		Assert.Equal("SelectCopyScene", Host.loadedLevel);
	}

	[Fact]
	public void aSlotWithoutACareerOnlyTellsItIsNotOpenAndBlocksQuitWhileShown() {
		toCharacters();
		int gold = Bag.gold;
		// CharacterListItem02 has no career. Clicking it only shows a one-button message, Escape
		// is ignored while the message is open, and the career stays 1.
		Host.click(GameObject.Find("1P/SelectFrame/Grid/CharacterListItem02"));
		Host.run(0.3f);
		Assert.Equal("该角色尚未开放，敬请期待！", label("MessagePanel/TitleLabel"));
		Assert.False(panel("MessagePanel").Find("CancelButton").gameObject.activeSelf);
		Assert.Equal(1, Game.player.getVocation());
		press(KeyCode.Escape);
		Assert.True(ui.isPanelActive("SelectCharacterPanel"));
		Assert.False(ui.isPanelActive("EnterPanel"));
		Host.click(GameObject.Find("MessagePanel/ConfirmButton"));
		Host.run(0.3f);
		Assert.False(ui.isPanelActive("MessagePanel"));
		press(KeyCode.Escape);
		Assert.True(ui.isPanelActive("EnterPanel"));
		Assert.False(ui.isPanelActive("SelectCharacterPanel"));
		Assert.Equal(gold, Bag.gold);
	}

	[Fact]
	public void endlessEntersTheMainSceneWhenTheCountdownRunsOut() {
		// One Right picks endless. Left alone, the select counts down, passes through the title
		// scene, and then loads MainScene for endless.
		toCharacters(KeyCode.RightArrow, 1);
		Host.run(12f);
		Assert.Equal("LoginScene", Host.loadedLevel);
		Host.run(3f);
		Assert.Equal("MainScene", Host.loadedLevel);
		Assert.Equal(LoadingEventType.EnterEndless, LoadingPanel.type);
	}

	[Fact]
	public void padTwoJoinsAndBothCursorsPickBeforeTheStageSelect() {
		toCharacters();
		// Pad 1 key 12 joins player 2, switching the select to its 2P part and the player type to
		// P2. One stick push then sets both cursors to career 2.
		Host.setPadKey(1, 12, 100);
		Host.run(0.2f);
		Host.setPadKey(1, 12, 0);
		Transform sel = panel("SelectCharacterPanel");
		Assert.False(sel.Find("1P").gameObject.activeSelf);
		Assert.True(sel.Find("2P").gameObject.activeSelf);
		Assert.Equal(GamePlayerType.P2, Game.playerType);
		stick(1);
		Assert.Equal(2, Game.player.getVocation());
		Assert.Equal(2, Game.player2.getVocation());
		Assert.Equal("rat_1", sprite("2P/Panel1/Name/Title"));
		Assert.Equal("rat_2", sprite("2P/Panel2/Name/Title"));
		Assert.NotNull(GameObject.Find("Model1/Player"));
		Assert.NotNull(GameObject.Find("Model2/Player"));
		// Return held repeats, but the models grow for the exit once.
		Host.setKey(KeyCode.Return, true);
		Host.run(0.5f);
		Host.setKey(KeyCode.Return, false);
		Assert.Equal(2, GameObject.Find("Model1/Player").GetComponents<TweenScale>().Length);
		Host.run(1.5f);
		Assert.Equal("SelectCopyScene", Host.loadedLevel);
	}

	[Fact]
	public void versusEntersTheArena() {
		// One Left picks versus, and a second Return at the character select loads the arena.
		toCharacters(KeyCode.LeftArrow, 1);
		press(KeyCode.Return);
		Host.run(2f);
		Assert.Equal("ArenaScene", Host.loadedLevel);
		Assert.Equal(LoadingEventType.EnterArena, LoadingPanel.type);
	}
}
