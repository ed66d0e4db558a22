/*
 * Checks Game's key helpers against Host's clock: a held Return's repeat window, one shared stamp
 * behind the arrow and shoulder checks, and standard pad buttons.
 */
using UnityEngine;
using Xunit;

public class InputTests : GameTest {
	[Fact]
	public void heldReturnRepeatsOnlyAfterTheDebounceWindow() {
		Host.run(1f);
		Host.setKey(KeyCode.Return, true);
		// A held Return reads true at 0.05 s, false at 0.15 s, and true again at 0.30 s, once the
		// window has passed.
		Host.step(0.05f);
		Assert.True(Game.isSelectKeyUp());
		Host.step(0.1f);
		Assert.False(Game.isSelectKeyUp());
		Host.step(0.15f);
		Assert.True(Game.isSelectKeyUp());
	}

	[Fact]
	public void theShoulderChecksStampTheSharedTicketOnTheSameRealClock() {
		Host.run(1f);
		// Game time stands still, as while paused or loading.
		Time.timeScale = 0;
		Host.setKey(KeyCode.LeftArrow, true);
		Host.step();
		Assert.True(Game.isLeftArrow());
		Host.setKey(KeyCode.LeftArrow, false);
		Host.setPadKey(0, 14, 100);
		Host.step(0.3f);
		Assert.False(Game.isAnyL1KeyDown());
		Host.step(0.2f);
		Assert.True(Game.isAnyL1KeyDown());
		Host.setKey(KeyCode.LeftArrow, true);
		Host.step(0.1f);
		Assert.False(Game.isLeftArrow());
	}

	[Fact]
	public void theStandardPadsL2AndR2AreReadOnAnyPad() {
		Host.setKey(KeyCode.JoystickButton4, true);
		Host.setKey(KeyCode.JoystickButton5, true);
		Host.step();
		Assert.True(Game.isL2KeyDown());
		Assert.True(Game.isAnyL2KeyDown());
		Assert.True(Game.isR2KeyDown());
		Assert.True(Game.isAnyR2KeyDown());
	}
}
