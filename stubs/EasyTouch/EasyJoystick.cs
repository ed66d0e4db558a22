// Stand-in for EasyTouch's EasyJoystick and MovingJoystick: the static move events, raised by Host.setStick.
using UnityEngine;

public class EasyJoystick : MonoBehaviour {
	public delegate void JoystickMoveHandler(MovingJoystick move);
	public delegate void JoystickMoveEndHandler(MovingJoystick move);

	public static event JoystickMoveHandler On_JoystickMove;
	public static event JoystickMoveEndHandler On_JoystickMoveEnd;

	internal static void raise(Vector2 axis) {
		MovingJoystick move = new MovingJoystick();
		move.joystickAxis = axis;
		if (axis.x == 0f && axis.y == 0f) {
			if (On_JoystickMoveEnd != null) On_JoystickMoveEnd(move);
		} else {
			if (On_JoystickMove != null) On_JoystickMove(move);
		}
	}
}

public class MovingJoystick {
	public Vector2 joystickAxis;
}
