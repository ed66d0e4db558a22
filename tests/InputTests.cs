using UnityEngine;
using Xunit;

public class InputTests : GameTest {
	[Fact]
	public void heldReturnRepeatsOnlyAfterTheDebounceWindow() {
		Host.run(1f);
		Host.setKey(KeyCode.Return, true);
		Host.step(0.05f);
		Assert.True(Game.isSelectKeyUp());
		Host.step(0.1f);
		Assert.False(Game.isSelectKeyUp());
		Host.step(0.15f);
		Assert.True(Game.isSelectKeyUp());
	}
}
