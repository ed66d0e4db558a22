using System.Collections.Generic;

/// <summary>
/// Values that the states of one FSM share, by name.
/// </summary>
public class FSMBlackboard {
	public Dictionary<string, object> values = new Dictionary<string, object>();
}
