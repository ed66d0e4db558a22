/// <summary>
/// Old names of the first player, compared with PlayerControl.playerType.
/// </summary>
public static class PlayerType {
	public const GamePlayerType Player1 = GamePlayerType.P1;
	public const GamePlayerType SELF = GamePlayerType.P1;
}
