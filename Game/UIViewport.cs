using UnityEngine;

/// <summary>
/// Viewport Camera replaces the default camera present at the scene and will maintain the viewport defined by 2 points, topLeft and bottomRight
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start () { mCam = camera; if (sourceCamera == null) sourceCamera = Camera.main; }

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Viewport rects are normalized 0..1 and screen y grows upward, so the bottom-right
			// point gives y. E.g. tl=(100,500), br=(300,200) on a 1000x1000 screen gives (0.1,
			// 0.2, 0.2, 0.3).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x-tl.x) / Screen.width, (tl.y-br.y) / Screen.height);
			float size = fullSize * rect.height;
			// Assigning only on change avoids touching the camera every frame.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
