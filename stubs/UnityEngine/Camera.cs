// Stand-in for Unity 4's Camera (UnityEngine): an orthographic camera looking down +z with no rotation, mapping
// world, viewport and screen points linearly (screen 960x640).
using System;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

		// The first enabled Camera on an active scene object tagged "MainCamera".
		public static Camera main {
			get {
				foreach (var c in findLive<Camera>()) if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		float viewWidth { get { return 2f * orthographicSize * (Screen.width * rect.width) / (Screen.height * rect.height); } }
		float viewHeight { get { return 2f * orthographicSize; } }

		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / viewWidth + 0.5f, (p.y - c.y) / viewHeight + 0.5f, p.z - c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * viewWidth, c.y + (v.y - 0.5f) * viewHeight, c.z + v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
		}

		// A ray from the screen point on the camera's plane, straight ahead (+z).
		public Ray ScreenPointToRay(Vector3 p) {
			var v = new Vector3((p.x / Screen.width - rect.x) / rect.width, (p.y / Screen.height - rect.y) / rect.height, 0);
			return new Ray(ViewportToWorldPoint(v), new Vector3(0, 0, 1));
		}
	}
}
