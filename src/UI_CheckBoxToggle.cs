/*
 * A check box that mirrors a public bool field on a Gameplay object, found by name through
 * reflection. Each tap inverts the value, writes it back, and shows or hides the check mark. It
 * replaces the base tap behavior, so no message is sent and no pulse animation runs.
 */
using UnityEngine;

public class UI_CheckBoxToggle : UIButtonTapMessageProxy
{
	private static readonly bool SHOW_TRACES = false;

	public GameObject mArtCheck;
	public Gameplay mBooleanTarget;
	public string mBooleanNameToChange;

	private bool mReferenceValue;
	
	private void Start()
	{
		mReferenceValue = false;
		if( mBooleanTarget != null )
		{
			// The named field must exist, be public and be bool, or the reflection lookup or cast
			// fails.
			mReferenceValue = (bool)mBooleanTarget.GetType().GetField(mBooleanNameToChange).GetValue(mBooleanTarget);
			devTrace("UI_CheckBoxToggle.Start () :: value of "+mBooleanNameToChange+" is "+mReferenceValue);
		}
		// The value is inverted in advance so that the inversion inside OnTap restores it. This
		// call then only syncs the check mark and rewrites the same value.
		mReferenceValue = !mReferenceValue;
		OnTap ();
	}
	
	public override void OnTap()
	{
		mReferenceValue = !mReferenceValue;
		if( mBooleanTarget != null )
		{
			mBooleanTarget.GetType().GetField(mBooleanNameToChange).SetValue(mBooleanTarget, mReferenceValue);
		}
		mArtCheck.SetActive(mReferenceValue);
	}
	
	private static void devTrace(string _stringToTrace)
	{
		if (SHOW_TRACES) 
		{
			Debug.Log( _stringToTrace );
		}
	}
}
