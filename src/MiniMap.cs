/*
 * Moves a miner marker down the minimap in proportion to a depth fraction, snapping it to tenths
 * and clamping it to the strip.
 */
using UnityEngine;

public class MiniMap : MonoBehaviour {


	private static readonly bool SHOW_TRACES = true;
	private static readonly float POSITION_TOP = -0.05f;	
	
	/// <summary>
	/// Has no initializer, so it is 0 and acts as the upper clamp.
	/// </summary>
	private static readonly float POSITION_MIN;
	private static readonly float POSITION_MAX = -1.8f;
	
	private static readonly bool LOCK_TO_PIXEL = true;
	
	public GameObject mMinerPosition;
	
	
	public void	SetDepthPercent(float _percent)
	{
		Vector3 pos = mMinerPosition.transform.localPosition;
		// Example: 0.25 gives -0.05 - 0.45 = -0.5, which already sits on a tenth and inside -1.8
		// to 0.
		float yPos = POSITION_TOP + ( POSITION_MAX * _percent );
		
		// lock to pixel
		if ( LOCK_TO_PIXEL ) {
			yPos = ( Mathf.Round( yPos * 10 ) / 10 );
		}	
		
		// keep whitin the range
		yPos = Mathf.Max( POSITION_MAX, Mathf.Min( POSITION_MIN, yPos ) );
		pos.y = yPos;
		mMinerPosition.transform.localPosition = pos;
	}
	
	private static void devTrace( string _stringToTrace ) //devTrace
	{
		if ( SHOW_TRACES ) 
		{
			Debug.Log( _stringToTrace );
		}
	}
	
}
