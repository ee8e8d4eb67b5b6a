/*
 * Tracks press and release across frames for UIButtonTapHoldReleaseMessageProxy objects under this
 * object's camera. A press raycasts and remembers the proxy it hits. The release is delivered to
 * that same proxy, even if the pointer has since moved off it.
 */
using UnityEngine;

public class UICameraTapHoldReleaseHandler : MonoBehaviour
{
	private static readonly bool SHOW_TRACES = false;
	
	private Camera mAttachedCamera;
	private UIButtonTapHoldReleaseMessageProxy mObjectTapped;
	
	private void Awake()
	{
		mAttachedCamera = gameObject.GetComponent<Camera>();
	}
	
	private void Update()
	{
		// A release with nothing remembered falls through, and the next branch only reacts to a
		// press.
		if( Input.GetMouseButtonUp( 0 ) && mObjectTapped != null )
		{
			mObjectTapped.OnMouseUp();
			mObjectTapped = null;
		}
		else if( Input.GetMouseButtonDown( 0 ) )
		{
			// If a new press arrives before the matching release, the earlier proxy is released
			// first.
			if( mObjectTapped != null ) 
			{
				mObjectTapped.OnMouseUp();
			}
			mObjectTapped = null;
			Ray ray = mAttachedCamera.ScreenPointToRay( Input.mousePosition );
			RaycastHit hit ;
			if( Physics.Raycast( ray, out hit) )
			{
				if( ( mAttachedCamera.cullingMask & 1 << hit.collider.gameObject.layer ) != 0 )
				{
					UIButtonTapHoldReleaseMessageProxy proxy = hit.collider.gameObject.GetComponent<UIButtonTapHoldReleaseMessageProxy>();
					if( proxy != null )
					{
						mObjectTapped = proxy;
						mObjectTapped.OnMouseDown();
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
