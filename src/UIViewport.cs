using UnityEngine;

/// <summary>
/// This script allows you to place a 3D object in front of the UI.
/// Note that you also want to make sure that the UI itself is drawn at the specified layer above all 3D objects.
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

    private Camera mCam;
    
    void Start ()
	{
        mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}
	
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Viewport rects are normalized with the origin at bottom-left, so y comes from the
			// bottom-right marker. E.g. tl (100,500) and br (300,200) on a 400x600 screen give
			// (0.25, 0.33, 0.5, 0.5).
			Rect rect = new Rect(
				tl.x / Screen.width,
				br.y / Screen.height,
				(br.x - tl.x) / Screen.width,
				(tl.y - br.y) / Screen.height);

			// fullSize is the orthographic size at full screen height. It scales with the rect so
			// content keeps its on-screen scale.
			float size = fullSize * rect.height;

            // Assign only on change rather than every frame.
            if (rect != mCam.rect)
            {
                mCam.rect = rect;
            }
            if (mCam.orthographicSize != size)
            {
                mCam.orthographicSize = size;
            }
        }
	}
}
