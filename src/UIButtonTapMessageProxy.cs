/*
 * Sends a named message to a target object when tapped, then briefly scales the button up to 110%
 * and back over two 0.1 s tweens. OnTap is virtual so that subclasses can replace the whole tap
 * behavior.
 */
using UnityEngine;

public class UIButtonTapMessageProxy : MonoBehaviour
{
	private static readonly bool SHOW_TRACES = false;

	public GameObject mTarget;

	public string mFunctionName;
	private Vector3 originalScale;

	private void Start()
	{
		// The scale is captured once so the pulse always returns to it, even if taps overlap
		// mid-tween.
		originalScale = transform.localScale;
	}

	public virtual void OnTap()
	{
		if( string.IsNullOrEmpty( mFunctionName ) )
		{
			return;
		}

		if( mTarget == null )
		{
			mTarget = this.gameObject;
		}

		mTarget.SendMessage(mFunctionName, gameObject, SendMessageOptions.DontRequireReceiver);

		ScaleUp();
	}

	private void ScaleUp()
	{
		// iTween calls ScaleDown by name on this object when the enlarge tween finishes.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", originalScale * 1.1f, "time", 0.1f, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "ScaleDown"));
	}

	private void ScaleDown()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", originalScale, "time", 0.1f, "islocal", true));
	}
	
	private static void devTrace(string _stringToTrace)
	{
		if (SHOW_TRACES) 
		{
			Debug.Log( _stringToTrace );
		}
	}
}
