/*
 * Drives a bomb-timer sprite: a fuse mask and a spark marker move with the share of time
 * remaining, and the body flashes between two colors as the time runs out. Awake builds a table of
 * flash thresholds and picks the small body. SetBoomSize picks which of the three bodies is shown
 * and recolored. SetTimerPercent is then called with the remaining and total time. It chooses the
 * flash color from the table and passes the fraction to setFuseHeight.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimerDisplay : MonoBehaviour
{
	public enum BoomSize
	{
		SMALL = 0,
		MED,
		BIG
	}

	private static readonly bool SHOW_TRACES = true;

	private static readonly float FUSE_MAX_HEIGHT = 0f;
	private static readonly float FUSE_MIN_HEIGHT = 1f;

	private static readonly float SPARKS_MAX_HEIGHT = 1.55f;
	private static readonly float SPARKS_MIN_HEIGHT = -0.25f;
	/// <summary>
	/// Awake overwrites this with the total span of the flash table, which is about 4.14 seconds.
	/// </summary>
	private static float TIME_BEFORE_PULSE = 6f;

	public SpriteRenderer mFuse;
	public SpriteRenderer mBodySmall;
	public SpriteRenderer mBodyMed;
	public SpriteRenderer mBodyBig;
	public Transform mParentMaskTrans;
	public Transform mSparksTrans;

	public Color32 mColorFuseFresh;
	public Color32 mColorFuseBurnt;
	public Color32 mColorFuseFaded;
	public Color32 mColorBodyNormal;
	public Color32 mColorBodyPulseMin;
	public Color32 mColorBodyPulseMax;

	private SpriteRenderer mBody;
	/// <summary>
	/// Holds rising cumulative times in seconds. The index of the first entry above the remaining
	/// time sets the flash color.
	/// </summary>
	private List<float> mDurationInFlashState;

	private void Awake()
	{
		mBody = mBodySmall;
		mDurationInFlashState = new List<float>();

		// There are 18 short steps of 0.07 s, which reach 1.26 s, then 16 longer steps of 0.18 s,
		// which reach about 4.14 s. The color therefore switches fastest near zero.
		float duration = 0f;
		float duration_item_max = 0.07f;
		int num_item = 18;
		for( int i = 0; i < num_item; i ++ )
		{
			duration += duration_item_max;
			mDurationInFlashState.Add( duration );
		}

		num_item = 16;
		duration_item_max = 0.18f;
		for( int i = 0; i < num_item; i ++ )
		{
			duration += duration_item_max;
			mDurationInFlashState.Add( duration );
		}

		TIME_BEFORE_PULSE = duration;
	}

	public void SetBoomSize( BoomSize _size )
	{
		if (_size == BoomSize.BIG) 
		{
			mBody = mBodyBig;
		} 
		else if (_size == BoomSize.MED)
		{
			mBody = mBodyMed;
		}
		else 
		{
			mBody = mBodySmall;
		}

		// Only the chosen body stays active. The new body starts in the normal color until the
		// pulse window is reached.
		mBodySmall.gameObject.SetActive (_size == BoomSize.SMALL);
		mBodyMed.gameObject.SetActive (_size == BoomSize.MED);
		mBodyBig.gameObject.SetActive (_size == BoomSize.BIG);

		mBody.color = mColorBodyNormal;
	}

	public void SetTimerPercent(float _timeRemain, float _timeTotal)
	{
		if (_timeRemain < TIME_BEFORE_PULSE) 
		{
			bool toggleState = true;
			// The loop finds the first threshold above the remaining time. With 0.05 s left, index
			// 0 is even and gives PulseMin. With 0.1 s left, index 1 is odd and gives PulseMax.
			for(int i=0; i<mDurationInFlashState.Count; i++)
			{
				if (_timeRemain < mDurationInFlashState [i]) 
				{
					if (i % 2 == 0) 
					{
						toggleState = true;
					} 
					else 
					{
						toggleState = false;
					}
					break;
				}
			}
			mBody.color = toggleState ? mColorBodyPulseMin : mColorBodyPulseMax;
		} 
		else
		{
			mBody.color = mColorBodyNormal;
		}
		setFuseHeight( _timeRemain / _timeTotal );
	}

	private void setFuseHeight(float _percent)
	{
		// _percent is what fraction of my total time remains
		// the height of the fuse corresponds to this _percent

		float height = (FUSE_MAX_HEIGHT - FUSE_MIN_HEIGHT) * _percent + FUSE_MIN_HEIGHT;
		height *= 20f;
		height = Mathf.Floor (height);
		height /= 20f;

		mParentMaskTrans.localScale = new Vector3 (mParentMaskTrans.localScale.x, height, mParentMaskTrans.localScale.z);

		float sparkY = (SPARKS_MAX_HEIGHT - SPARKS_MIN_HEIGHT) * _percent + SPARKS_MIN_HEIGHT;
		mSparksTrans.localPosition = new Vector3 (mSparksTrans.localPosition.x, sparkY, mSparksTrans.localPosition.z);
	}


	private static void devTrace(string _stringToTrace)
	{
		if (SHOW_TRACES) 
		{
			Debug.Log( _stringToTrace );
		}
	}
}
