/*
 * Each frame, projects two corner transforms through the source camera, then fits this camera's
 * normalized viewport rect and orthographic size to the box between them.
 */
using UnityEngine;

/// <summary>
/// Use this script to have a Viewport camera rendered to the NGUI camera.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			var p00 = sourceCamera.WorldToScreenPoint(topLeft.position);
			var p11 = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so bottomRight gives the bottom edge. On a 1000x1000 screen,
			// corners at (100,500) and (300,200) give a rect of (0.1, 0.2, 0.2, 0.3).
			var rect = new Rect(
				p00.x / Screen.width,
				p11.y / Screen.height,
				(p11.x - p00.x) / Screen.width,
				(p00.y - p11.y) / Screen.height);

			float sz = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != sz) mCam.orthographicSize = sz;
		}
	}
}
