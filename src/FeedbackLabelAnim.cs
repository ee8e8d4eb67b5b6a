/*
 * Shows a one-shot message and depth label, then fades and removes them. StartFeedback sets the
 * text and activates the object; iTween waits 1 second, then animates a value from 1 to 0 over 1
 * second, passing it to UpdateAlpha as alpha on each step. OnComplete then destroys the object.
 */
using UnityEngine;

public class FeedbackLabelAnim : MonoBehaviour
{
	public UILabel mLabelMessage;
	public UILabel mLabelDepth;
	private static readonly bool SHOW_TRACES = true;


	public void StartFeedback( string _message, string _depth )
	{
		this.mLabelMessage.text = _message;
		this.mLabelDepth.text = _depth;
		this.gameObject.SetActive( true );
		iTween.ValueTo( this.gameObject, iTween.Hash( "from", 1.0f, "to", 0.0f, "delay", 1.0f, "time", 1.0f, "onupdatetarget", this.gameObject, "onupdate", "UpdateAlpha", "oncompletetarget", this.gameObject, "oncomplete", "OnComplete" ) );
	}
	
	private void OnComplete()
	{
		Destroy( this.gameObject );
	}

	private void UpdateAlpha( float newValue )
	{
		Color col = this.mLabelMessage.color;
		col.a = newValue;
		this.mLabelMessage.color = col;

		col = this.mLabelDepth.color;
		col.a = newValue;
		this.mLabelDepth.color = col;
	}

	private static void devTrace( string _stringToTrace )
	{
		if( FeedbackLabelAnim.SHOW_TRACES == true )
		{
			Debug.Log( _stringToTrace );
		}
	}
}
