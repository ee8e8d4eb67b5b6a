/*
 * Forwards press and release events on a UI object to named methods on a target object through
 * Unity's SendMessage. Each event does nothing when its method name is empty. When no target is
 * set, the object itself is used and remembered.
 */
using UnityEngine;

public class UIButtonTapHoldReleaseMessageProxy : MonoBehaviour
{
	private static readonly bool SHOW_TRACES = false;
	
	public GameObject target;
	
	public string OnMouseDownFunction, OnMouseUpFunction;
	
	public void OnMouseDown()
	{
		devTrace ("  UPButtonTapHolder() :: OnMouseDown "+OnMouseDownFunction);
		if( string.IsNullOrEmpty( OnMouseDownFunction ) )
		{
			return;
		}
		
		if( target == null )
		{
			target = this.gameObject;
		}
		
		// The pressed object is passed as the message argument. DontRequireReceiver means a
		// missing method is ignored rather than raising an error.
		target.SendMessage(OnMouseDownFunction, gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnMouseUp()
	{
		if( string.IsNullOrEmpty( OnMouseUpFunction ) )
		{
			return;
		}
		
		if( target == null )
		{
			target = this.gameObject;
		}
		
		target.SendMessage(OnMouseUpFunction, gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	private static void devTrace(string _stringToTrace)
	{
		if (SHOW_TRACES) 
		{
			Debug.Log( _stringToTrace );
		}
	}
}
