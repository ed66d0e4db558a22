// The game's enums. Numbers that data or casts depend on are written out.

/// <summary>
/// Which player, or the player mode of Game.playerType. The number is the pad index, so P1 = 0 and
/// P2 = 1; PT_PLAYER1 is another name for P1.
/// </summary>
public enum GamePlayerType {
	P1 = 0,
	P2 = 1,
	vs = 2,
	PT_PLAYER1 = P1,
}

public enum GameModeType {
	Challege,
	Endless,
	Vs,
}

/// <summary>
/// The numbers are the item table's type values and the two-digit icon names ("01" is Hp).
/// </summary>
public enum ItemType {
	Hp = 1,
	Mp = 2,
	Angry = 3,
	Atk = 4,
	Defend = 5,
	Cri = 6,
}

/// <summary>
/// Why the loading screen opens. Entering a stage from stage select is EnterCopy, which is what
/// LoadingPanel handles as PrepareTollgateFront and Scene tests as EnterInstance.
/// </summary>
public enum LoadingEventType {
	EnterTollgate,
	EnterCopy,
	EnterEndless,
	EnterArena,
	PrepareTollgateFront = EnterCopy,
	EnterInstance = EnterCopy,
}

/// <summary>
/// After marks a parallax layer that InputPad.moveAfterMap shifts; Normal layers stay put.
/// </summary>
public enum MapToolType {
	Normal,
	After,
}

public enum RpgObjectType {
	Trigger,
}

/// <summary>
/// A map monster entry's appear_mode number.
/// </summary>
public enum AppearMode {
	AtOnce = 0,
	InRange = 1,
	OneByOne = 2,
}

/// <summary>
/// Written by name in the map files (appear_battle_trigger_mode).
/// </summary>
public enum MonsterAppearTriggerMode {
	NONE,
	MOVE_TOUCH,
	SEE_OR_BORE,
}

/// <summary>
/// A Resource is built in RS_INIT, waits for its download in RS_LOADING and ends in RS_LOADED.
/// </summary>
public enum ResourceStatus {
	RS_INIT,
	RS_LOADING,
	RS_LOADED,
}
