/*
 * Shapes a tunnel opening from five horizontal mask slices, each with left and right outlines, and
 * moves two side colliders to match. Each slice stores an exposure value: −1 is hidden, 0 is
 * minimum width, and values toward 1 widen the slice. setTunnelWidth updates those values from
 * caller input and redraws only when a value changed. drawMask turns each value into a width, adds
 * a random jitter, and places the outlines and colliders. The jitter counters are static, so every
 * TunnelMask instance shares one random walk.
 */
using UnityEngine;
using System.Collections.Generic;

public class TunnelMask : MonoBehaviour 
{
	private static readonly bool SHOW_TRACES = true;
	private static readonly bool DRAW_LARGEST_PERCENT = false;
	private static int NUMBER_OF_TUNNEL_MASKS_CREATED = 1;
	private static readonly float TUNNEL_WIDTH_MIN = 1.5f;
	private static readonly float TUNNEL_WIDTH_MAX = 5.3f;
	private static readonly bool SMOOTH_SET_VALUES = false;

	/// <summary>
	/// The mMask, mOutlineL and mOutlineR arrays and every list passed to setTunnelWidth are
	/// indexed by this slice count.
	/// </summary>
	public static readonly int NUMBER_OF_MASK_SLICES = 5;
	public static float MAX_PERCENTAGE_TO_REMOVED = 0.5f;
	public static int MAX_PIXEL_VARIENT = 4;
	private static readonly int MAX_PIXEL_VARIENT_SMALL = 1;


	public GameObject[] mMask;
	public GameObject[] mOutlineL;
	public GameObject[] mOutlineR;
	public GameObject mColliderLeft;
	public GameObject mColliderRight;

	private List<float> mCurrentPercentExposed;
	/// <summary>
	/// These are jitter steps from 0 up to a cap. Each adds 0.1 to the width, and their difference
	/// shifts the slice sideways.
	/// </summary>
	private static int mCurrentPixelVarientLeft;
	private static int mCurrentPixelVarientRight;

	private void Awake()
	{
		this.name = "TunnelMask_" + (NUMBER_OF_TUNNEL_MASKS_CREATED ++);
		if( mMask.Length != NUMBER_OF_MASK_SLICES )
		{
			Debug.LogError("TunnelMask - The number of mMask GameObjects needs to match the value for NUMBER_OF_MASK_SLICES ("+NUMBER_OF_MASK_SLICES +")");
		}
		mCurrentPercentExposed = new List<float>();
		for( int i=0; i < NUMBER_OF_MASK_SLICES; i++ )
		{
			// Every slice starts hidden, at −1.
			mCurrentPercentExposed.Add( -1 );
		}

		drawMask ();
		// The reset comes after the first draw, so that draw still uses whatever jitter values
		// earlier masks left behind.
		mCurrentPixelVarientLeft = 0;
		mCurrentPixelVarientRight = 0;
	}

	public void setTunnelWidth( List<float> _percentToExpose, bool _reset )
	{
		if (_percentToExpose.Count != mCurrentPercentExposed.Count) 
		{
			Debug.LogError ("TunnelMask.setTunnelWidth () :: the length of your argument needs to match the number of MaskSlices ("+NUMBER_OF_MASK_SLICES+")");
			return;
		}

		int i;
		bool needRedraw = false;
		for(i = 0; i < NUMBER_OF_MASK_SLICES; i++ )
		{
			// Reset mode copies the values exactly, including −1 for hidden.
			if( _reset)
			{

				// we will be snapping back either to minimum or to hidden
				if( mCurrentPercentExposed[i] != _percentToExpose[i] )
				{
					needRedraw = true;

					mCurrentPercentExposed[i] = _percentToExpose[i];
				}
			}
			else if( DRAW_LARGEST_PERCENT )
			{
				// just compare what we have to the values passed in - simple case
				if( _percentToExpose[i] > mCurrentPercentExposed[i] )
				{
					needRedraw = true;
					
					mCurrentPercentExposed[i] = _percentToExpose[i];
				}
			}
			else if( _percentToExpose[i] > 0 )
			{
				// we are wanting to show at least a bit of the tunnel

				if( mCurrentPercentExposed[i] < 0 )
				{
					mCurrentPercentExposed[i] = 0;
				}

				needRedraw = true;
				
				var canStillExpose = 1f - mCurrentPercentExposed[i];
				var changeBy = canStillExpose * (_percentToExpose[i] * MAX_PERCENTAGE_TO_REMOVED);
				if (SMOOTH_SET_VALUES) 
				{
					changeBy = canStillExpose * (Mathf.Pow (_percentToExpose [i], .4f) * MAX_PERCENTAGE_TO_REMOVED);
				}

				// add on to the current value
				mCurrentPercentExposed[i] += changeBy;
			}
			else if( _percentToExpose[i] == 0 )
			{
				if( mCurrentPercentExposed[i] < 0 )
				{
					mCurrentPercentExposed[i] = 0;
					needRedraw = true;
				}
			}
			else
			{
				// A negative input hides the slice.
				if( mCurrentPercentExposed[i] >= 0 )
				{
					mCurrentPercentExposed[i] = -1;
					needRedraw = true;
				}
			}
		}

		if (needRedraw) 
		{
			drawMask ();
		}
	}

	private void drawMask()
	{
		for( int i=0; i < NUMBER_OF_MASK_SLICES; i++ )
		{
			float expose;
			Vector3 tempV3;

			float rand = Random.value;
			// The jitter cap drops to 1 whenever the first slice sits at exactly minimum width.
			var max_pixelVarient = mCurrentPercentExposed[0]==0?MAX_PIXEL_VARIENT_SMALL:MAX_PIXEL_VARIENT;
			// The jitter moves down with a 35% chance, up with a 35% chance, and otherwise stays
			// put, clamped to the range 0 to the cap. It steps once per slice, so neighbouring
			// slices differ slightly.
			if( rand < .35f )
			{
				mCurrentPixelVarientLeft--;
				if (mCurrentPixelVarientLeft<0) 
				{
					mCurrentPixelVarientLeft = 0;
				}
			} 
			else if( rand > .65f )
			{
				mCurrentPixelVarientLeft++;
				if (mCurrentPixelVarientLeft > max_pixelVarient) 
				{
					mCurrentPixelVarientLeft = max_pixelVarient;
				}
			}
			rand = Random.value;
			if( rand < .35f )
			{
				mCurrentPixelVarientRight--;
				if (mCurrentPixelVarientRight<0) 
				{
					mCurrentPixelVarientRight = 0;
				}
			} 
			else if( rand > .65f )
			{
				mCurrentPixelVarientRight++;
				if (mCurrentPixelVarientRight > max_pixelVarient) 
				{
					mCurrentPixelVarientRight = max_pixelVarient;
				}
			}

			// calculate the new size & position of the mask and outlines
			if( mCurrentPercentExposed[i] < 0 )
			{
				expose = 0;
				mOutlineL[i].SetActive(false);
				mOutlineR[i].SetActive(false);
			}
			else
			{
				// The width runs linearly from 1.5 to 5.3 and is rounded to tenths, then nudged to
				// an odd number of tenths. For example, 0.5 gives 3.4, which becomes 34, then 35,
				// then 3.5. Jitter then adds 0.1 per step.
				expose = TUNNEL_WIDTH_MIN + (TUNNEL_WIDTH_MAX - TUNNEL_WIDTH_MIN) * mCurrentPercentExposed[i];
				expose = Mathf.Round( expose * 10);
				if( expose % 2 == 0 )
				{
					expose ++;
				}
				expose /= 10;

				expose += (mCurrentPixelVarientLeft + mCurrentPixelVarientRight) * .1f;

				mOutlineL[i].SetActive(true);
				mOutlineR[i].SetActive(true);
			}

			tempV3 = mMask[i].transform.localScale;
			tempV3.x = expose;
			mMask[i].transform.localScale = tempV3;

			tempV3 = mMask[i].transform.localPosition;

			tempV3.x = (mCurrentPixelVarientRight - mCurrentPixelVarientLeft) * .05f;
			mMask[i].transform.localPosition = tempV3;

			// move the x-axis of the outlines accordingly
			tempV3.y += .05f;
			tempV3.x -= mMask [i].transform.localScale.x / 2 + .1f;
			mOutlineL[i].transform.localPosition = tempV3;
			tempV3.x += mMask [i].transform.localScale.x + .1f;
			mOutlineR[i].transform.localPosition = tempV3;

			// we will also update the collider, but only once per draw, on the middle slice
			if( i == Mathf.RoundToInt( NUMBER_OF_MASK_SLICES / 2 ) )
			{
				tempV3 = mColliderLeft.transform.localPosition;
				tempV3.x = -expose / 2;
				mColliderLeft.transform.localPosition = tempV3;
				tempV3.x = expose / 2;
				mColliderRight.transform.localPosition = tempV3;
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
