/*
 * Shows the body sprite that matches a TimerDisplay.BoomSize: SetBoomSize activates the matching
 * object and deactivates the other two, and a value matching none of SMALL, MED and BIG hides all
 * three.
 */
using UnityEngine;

public class ExplosivePlacedInTunnel : MonoBehaviour
{
    public SpriteRenderer mBodySmall;
    public SpriteRenderer mBodyMed;
    public SpriteRenderer mBodyBig;

	private static readonly bool SHOW_TRACES = true;
    
    public void SetBoomSize( TimerDisplay.BoomSize _size )
    {
        this.mBodySmall.gameObject.SetActive( _size == TimerDisplay.BoomSize.SMALL );
        this.mBodyMed.gameObject.SetActive( _size == TimerDisplay.BoomSize.MED );
        this.mBodyBig.gameObject.SetActive( _size == TimerDisplay.BoomSize.BIG );
    }

    private static void devTrace( string _stringToTrace )
    {
        if( ExplosivePlacedInTunnel.SHOW_TRACES == true )
        {
            Debug.Log( _stringToTrace );
        }
    }
}
