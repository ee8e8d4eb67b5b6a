/*
 * Casts a ray from this object's camera on each left-button release and sends OnTap to a
 * UIButtonTapMessageProxy on the hit collider. Only objects on layers this camera renders are
 * accepted.
 */
using UnityEngine;

public class UICameraTapHandler : MonoBehaviour
{
	private static readonly bool SHOW_TRACES = false;

	private Camera attachedCamera;

	private void Awake()
	{
		devTrace("UICameraTapHandler.Awake()");
		attachedCamera = gameObject.GetComponent<Camera>();
	}

	private void Update()
	{
		if( Input.GetMouseButtonUp(0) )
		{
			Ray ray = attachedCamera.ScreenPointToRay( Input.mousePosition );
			RaycastHit hit ;
			if( Physics.Raycast( ray, out hit) )
			{
				// This tests the bit for the hit object's layer in the camera's culling mask.
				if( ( attachedCamera.cullingMask & 1 << hit.collider.gameObject.layer ) != 0 )
				{
					UIButtonTapMessageProxy proxy = hit.collider.gameObject.GetComponent<UIButtonTapMessageProxy>();
					if( proxy != null )
					{
						proxy.OnTap();
					}
				}
			}
		}
	}

	private static void devTrace(string _stringToTrace)
	{
		if (SHOW_TRACES) 
		{
			Debug.Log( _stringToTrace );
		}
	}
}
