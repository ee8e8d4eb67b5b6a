using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// One sound event: its variant files, a relative volume for each, and rules for picking, fading
/// and overlap.
/// </summary>
public class SoundGroup
{
	private static readonly bool SHOW_TRACES = false;
	
	public	SoundMap.SoundID 	SoundID;
	public 	SoundTypeID			SoundType;
	
	public 	string[]	SoundFiles;
	/// <summary>
	/// Always the same length as SoundFiles; addSound grows both arrays together.
	/// </summary>
	public	float[]		RelativeVolume;		// the relative volume modifier to apply to the overall volume of the sound
	
	public bool Loop				= false;
	
	private static readonly float	DURATION_AUDIO_FADE_OUT	= 0.5f;	// how long to fade as another song plays
	private static readonly float	DURATION_AUDIO_FADE_IN	= 2.0f;	// how long to fade as this song plays
	public float DurationMusicFadeInThis;
	public float DurationMusicFadeOutOther;
	
	public bool ThisSoundStopsMusic			= false;		// for music sfx... this will stop the music from another sound group
	
	public bool PlaySoundsInSequence		= false;
	
	// meant to protect against the same sound being played over itself... probably only applies to SFX_OneShot
	// - occurred with "Button Down" sounds (SFX_NeedReview)
	public bool OverlapProtectionEnabled	= false;
		
	private float	mOverlapProtectionDuration = 0.1f;
	public 	float	OverlapProtectionDuration	
	{
		get
		{
			return mOverlapProtectionDuration;
		}
		set 
		{
			mOverlapProtectionDuration = value;
			// Backdates the last play time so the very first play is never blocked.
			LastTimePlayedSound = -mOverlapProtectionDuration;
		}
	}
	
	public 	float	LastTimePlayedSound;
	
	private List<int> 	mSoundFileIndexQueue = null;
	
	
	
	//#####################################################################################################
	public SoundGroup ( SoundMap.SoundID _id )
	{
		init(_id, SoundTypeID.SFX);
	}
	
	public SoundGroup (SoundMap.SoundID _id, SoundTypeID _type)
	{
		init(_id, _type);
	}
	
	
	private void init(SoundMap.SoundID _id, SoundTypeID _type)
	{
		SoundID			= _id;
		SoundType		= _type;
		SoundFiles		= new string[0];
		PlaySoundsInSequence	= false;
		RelativeVolume		= new float[0];
		// Music loops by default; MusicSFX stops any playing music by default.
		Loop			= SoundType == SoundTypeID.MusicLoop;
		DurationMusicFadeInThis = DURATION_AUDIO_FADE_IN;
		DurationMusicFadeOutOther = DURATION_AUDIO_FADE_OUT;
		ThisSoundStopsMusic	= SoundType == SoundTypeID.MusicSFX;
	}
	

	
	
	//#####################################################################################################
	public void addSound(string _soundFile)
	{
		addSound(_soundFile, 1);
	}
	
	/// <summary>
	/// Each call adds one variant; the order of calls sets the order used in sequence mode.
	/// </summary>
	public void addSound(string _soundFile, float _relativeVolume)
	{
		SoundFiles		= ArrayTools.addToBuiltinArray(SoundFiles, 			_soundFile);
		RelativeVolume	= ArrayTools.addToBuiltinArray(RelativeVolume, 		_relativeVolume);
	}
	
	/// <summary>
	/// Returns each index once before any repeats, then refills. With 3 files in sequence mode it
	/// gives 0,1,2,0,…; in random mode it shuffles each round. Returns -1 when there are no files.
	/// </summary>
	public int getSoundIndex()
	{
		if(mSoundFileIndexQueue == null)
			mSoundFileIndexQueue = new List<int>();
		
		if(mSoundFileIndexQueue.Count == 0 && SoundFiles != null)
		{
			// make the queue
			for(int i=0; i < SoundFiles.Length; i++)
				mSoundFileIndexQueue.Add(i);
		}
		
		int finalSoundIndex = -1;
		
		if(mSoundFileIndexQueue.Count > 0)
		{
			int randomIndex = Random.Range(0, mSoundFileIndexQueue.Count);
			
			if(PlaySoundsInSequence)
				randomIndex = 0;
		
			finalSoundIndex = mSoundFileIndexQueue[randomIndex];
			
			mSoundFileIndexQueue.RemoveAt(randomIndex);
		}

		return finalSoundIndex;
	}
	
	
	
	//#####################################################################################################
	private static void devTrace(string _stringToTrace)
	{
		if(SHOW_TRACES)
			Debug.Log(_stringToTrace);
	}
}
