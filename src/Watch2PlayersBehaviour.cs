using UnityEngine;

/// <summary>
/// On the main camera's parent with two players: keeps the camera midway between them on x, and
/// canMoveTo keeps them from walking out of one shared view.
/// </summary>
public class Watch2PlayersBehaviour : MonoBehaviour {
	public static Watch2PlayersBehaviour instance;

	void Awake() {
		instance = this;
	}

	void LateUpdate() {
		if (Game.playerObject == null || Game.player2Object == null)
			return;
		Vector3 pos = transform.position;
		pos.x = (Game.playerObject.transform.position.x + Game.player2Object.transform.position.x) / 2;
		transform.position = pos;
		// The parallax layers follow the same position, once the player's pad has cached them (InputPad.start).
		if (Game.playerObject.GetComponent<InputPad>() != null)
			InputPad.moveAfterMap(pos);
	}

	/// <summary>
	/// False when pos would put the players further apart on x than the view holds (less 0.5 at each
	/// edge); moving closer is always allowed.
	/// </summary>
	public bool canMoveTo(GameObject player, Vector3 pos) {
		GameObject other = (player == Game.playerObject) ? Game.player2Object : Game.playerObject;
		if (other == null)
			return true;
		float dist = Mathf.Abs(pos.x - other.transform.position.x);
		return dist <= WatchPlayerBehaviour.getHalfWidth() * 2 - 1f
			|| dist <= Mathf.Abs(player.transform.position.x - other.transform.position.x);
	}
}
