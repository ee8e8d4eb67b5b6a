/*
 * Steps a player through a fixed list of tutorial steps and shows the art for the current one. The
 * single instance registers itself in Awake, and every static method goes through it, so Awake
 * must run before any of them. GetNextStep hands out steps in order and returns null once the list
 * is used up, until ResetTutorial starts again from the first. ShowArtForTutorial turns on only
 * the art objects of the step it is given and turns off those of every other step.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	
	private static readonly bool SHOW_TRACES = true;

	private static TutorialManager mInstance;
	public static TutorialManager Instance
	{
		get
		{
			return mInstance;
		}
	}

	public TutorialStep[] mTutorialSteps;
	private int mCurrentStepIndex;

	public TutorialStep mRememberBrakeDown;
	public TutorialStep mRememberBrakeUp;
	public TutorialStep mRememberFuse;

	private void Awake()
	{
		mInstance = this;
		ResetTutorial ();
	}

	public static void ResetTutorial()
	{
		mInstance.mCurrentStepIndex = 0;
	}

	public static TutorialStep GetNextStep()
	{
		TutorialStep ret = null;
		if (mInstance.mCurrentStepIndex < mInstance.mTutorialSteps.Length) 
		{
			// The index moves forward only while steps remain, so further calls keep returning
			// null.
			ret = mInstance.mTutorialSteps[mInstance.mCurrentStepIndex];
			mInstance.mCurrentStepIndex++;
		}
		return ret;
	}
	
	public static void ShowArtForTutorial(TutorialStep _step)
	{
		mInstance.showArtForTutorial (_step);
	}
	
	private void showArtForTutorial(TutorialStep _step)
	{
		TutorialStep tStep;
		GameObject mTutArt = null;
		GameObject mTutBG = null;

		// A null step leaves both references null. The loop then hides all the non-null art.
		if (_step != null) 
		{
			mTutArt = _step.ArtCopy;
			mTutBG = _step.ArtBackground;
		}

		for( int j=0; j < mTutorialSteps.Length; j++ )
		{
			tStep = mTutorialSteps[j];
			// Objects are compared by reference, so an object shared by several steps gets the
			// same state each time it is visited. A step's copy and its background can be swapped
			// without changing the result.
			if( tStep.ArtCopy != null)
			{
				if( tStep.ArtCopy == mTutArt )
				{
					tStep.ArtCopy.SetActive( true );
				}
				else if( tStep.ArtCopy == mTutBG )
				{
					tStep.ArtCopy.SetActive( true );
				}
				else
				{
					tStep.ArtCopy.SetActive( false );
				}
			}
			if( tStep.ArtBackground != null)
			{
				if( tStep.ArtBackground == mTutArt )
				{
					tStep.ArtBackground.SetActive( true );
				}
				else if( tStep.ArtBackground == mTutBG )
				{
					tStep.ArtBackground.SetActive( true );
				}
				else
				{
					tStep.ArtBackground.SetActive( false );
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

/// <summary>
/// Serializable so that steps can be filled in through the inspector inside TutorialManager's
/// array. It holds the art to show, pause and brake flags, and the trigger kind with its threshold
/// value.
/// </summary>
[System.Serializable]
public class TutorialStep
{
	public enum Trigger
	{
		Tap,
		Duration,
		Speed,
		DepthGoingUp,
		DepthGoingDown
	}

	public GameObject ArtCopy;
	public GameObject ArtBackground;

	public bool GamePaused;
	public bool BrakeApplied;

	public Trigger WhatAdvancesToNextStep;
	public float ValueForTrigger;
}
