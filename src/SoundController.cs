/*
 * Plays sounds looked up by SoundMap id through one static controller that creates its own scene
 * objects: a persistent object holding a SoundControllerMonitor, one AudioSource for effects and
 * two for music. Every public entry point runs init first, which loads volume and mute settings
 * and finds or creates the AudioListener and sources. OnSceneChange clears the init flag so setup
 * reruns after a level load. New music tracks alternate between the two music sources, and
 * FadeAudioLoop hands target volumes and rates to a single coroutine, UpdateAudioFade, which moves
 * both sources each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SoundController
{
	
	/// <summary>
	/// When true, devTrace writes its messages to the Unity log.
	/// </summary>
	private static readonly bool SHOW_TRACES = false;
	
	/// <summary>
	/// OnSceneChange clears this flag so that init redoes its setup in the new scene.
	/// </summary>
	private static bool mIsInit = false;
	/// <summary>
	/// Result of the last verifyAudioListener call; playSoundID plays nothing while this is false.
	/// </summary>
	private static bool mListenerIsVerified = false;
	
	/// <summary>
	/// Runs the delay and fade coroutines, because this static class cannot start coroutines
	/// itself; its object is also the parent of the three source objects.
	/// </summary>
	private static SoundControllerMonitor mMonobehaviorForCoroutines = null;
	
	private static AudioListener mAudioListener = null;
	
	private static GameObject mGameObjectSoundController = null;
	
	// SFX
	private static GameObject mGameObjectSfx = null;
	
// Music	
	private static GameObject mGameObjectMusic1 = null;
	/// <summary>
	/// Two music sources allow a cross-fade: the outgoing track fades on one while the new track
	/// fades in on the other.
	/// </summary>
	private static GameObject mGameObjectMusic2 = null;
	
	// SFX
	private static AudioSource mSourceSfx = null;
	
	// Music
	private static AudioSource mSourceMusic1 = null;
	private static AudioSource mSourceMusic2 = null;
	
	/// <summary>
	/// Target volume for each music source, read by UpdateAudioFade on every step; FadeAudioLoop
	/// overwrites it, so a new request replaces a fade already in progress.
	/// </summary>
	private static float mMusicVolumeDest1 = 0;
	private static float mMusicVolumeDest2 = 0;
	/// <summary>
	/// Signed volume change per second, set in FadeAudioLoop; UpdateAudioFade uses its absolute
	/// value as the step rate.
	/// </summary>
	private static float mMusicChangePerSecond1 = 1;
	private static float mMusicChangePerSecond2 = 1;
	
	/// <summary>
	/// True while UpdateAudioFade runs, so FadeAudioLoop starts no second coroutine and only
	/// updates the targets the running one reads.
	/// </summary>
	private static bool mIsRunningAudioFade = false;
	/// <summary>
	/// Last requested music id; NoMusic and MusicNone both count as silence when deciding whether
	/// something must fade out.
	/// </summary>
	private static SoundMap.SoundID mCurrentMusicTrackID = SoundMap.SoundID.NoMusic;
	
	/// <summary>
	/// True means mSourceMusic1 holds the current track; it is flipped before each new track so the
	/// new one plays on the other source.
	/// </summary>
	private static bool mMusicIsPlayingOnSource1 = false;


	/// <summary>
	/// Clips loaded from Resources, keyed by path; only a null dictionary is replaced, so loaded
	/// clips are reused across scene changes.
	/// </summary>
	private static Dictionary<string, AudioClip>	mLoadedAudioClips;
	/// <summary>
	/// Cached per type so that getVolume and getIsMute read PlayerPrefs only for types that have no
	/// entry yet.
	/// </summary>
	private static Dictionary<SoundTypeID, float>	mVolumeSettings;
	private static Dictionary<SoundTypeID, bool>	mIsMuteSettings;


	// INIT
	//---------------------------------------------------------------------------------------------------

	private static void init()
	{
		if(!mIsInit)
		{
			devTrace("SoundController.init()");
			
			// The flag is set before the setup calls because initVolumes calls getVolume and
			// getIsMute, which call init again; setting it first stops that re-entry.
			mIsInit = true;
			
			if(mLoadedAudioClips == null)
				mLoadedAudioClips = new Dictionary<string, AudioClip>();
			
			initVolumes();
			
			// Recomputed on every init, so playback can start working once a camera exists in a
			// later scene.
			mListenerIsVerified = verifyAudioListener();
		}
	}
	
	
	/// <summary>
	/// Finds or builds what playback needs and returns true only when an AudioListener exists. Each
	/// object is created only if its field is still null, so repeat calls after a scene change
	/// reuse what survived.
	/// </summary>
	private static bool verifyAudioListener()
	{
		devTrace("SoundController.verifyAudioListener()");
		
		// look for existing AudioListener
		//--------------------
		mAudioListener = Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
		
		devTrace("   mAudioListener = "+mAudioListener);
		
		// if no AudioListener, look for the main camera, and add an AudioListener
		//--------------------
		if(mAudioListener == null)
		{
			devTrace("  no audioListener in scene, create one");
			
			// Camera.main is tried first and any camera in the scene is the fallback; the new
			// listener goes on that camera's object.
			Camera anyCam = Camera.main;
			
			if(anyCam == null)
				anyCam = Object.FindObjectOfType(typeof(Camera)) as Camera;
			
			devTrace(" any cam = "+anyCam+" : "+(anyCam != null ? anyCam.name : "null"));
			
			if(anyCam == null)
			{
				Debug.LogError("  Cannot find a camera anywhere in the scene, probably not best to create an audio listener");
			}
			else
			{
				// attached the AudioListener to the main camera in the scene... assume this is the best set up?
				mAudioListener = anyCam.gameObject.AddComponent<AudioListener>();
			}
		}
		
		// Create and persist a game object for the monobehavior... used to create coroutines
		//--------------------
		if(mGameObjectSoundController == null)
		{
			devTrace("  need to create SoundController gameObject");
			mGameObjectSoundController = new GameObject("SoundController");
			// DontDestroyOnLoad keeps this object, its monitor and the child source objects across
			// level loads, so after a scene change mainly the listener needs finding again.
			Object.DontDestroyOnLoad(mGameObjectSoundController);
		}
		
		if(mGameObjectSoundController == null)
		{
			Debug.LogError(" could not create a game object for the SoundController");
		}
		else
		{
			if(mMonobehaviorForCoroutines == null)
			{
				// An existing monitor is reused before a new one is added, so repeated calls never
				// stack components.
				mMonobehaviorForCoroutines = mGameObjectSoundController.GetComponent<SoundControllerMonitor>();
				
				if(mMonobehaviorForCoroutines == null)
				{
					mMonobehaviorForCoroutines = mGameObjectSoundController.AddComponent<SoundControllerMonitor>();
				}
			}
			
			// The monitor's Update copies this position onto its own object every frame, which
			// keeps the child sources at the listener.
			if(mAudioListener != null)
				mMonobehaviorForCoroutines.mListenersLocation = mAudioListener.transform;
		}
		
		if(mAudioListener == null)
		{
			devTrace("  could not find or create an audio listener");
			// Without a listener the sources are not set up, and playSoundID stays silent until a
			// later init finds one.
			return false;
		}
		
		devTrace(" audioListener.enabled = "+mAudioListener.enabled);
		// A listener that was found disabled is switched back on.
		mAudioListener.enabled = true;
		
		// Create and persist game objects/sources to play the sounds
		//--------------------
		if(mGameObjectSfx == null)
		{
			mGameObjectSfx = new GameObject("AudioSourceSfx");
		}
		
		if(mGameObjectSfx != null)
		{
			// Parenting under the persistent object at zero local position keeps the source at the
			// listener and carries it through scene loads.
			mGameObjectSfx.transform.parent = mMonobehaviorForCoroutines.transform;
			mGameObjectSfx.transform.localPosition = Vector3.zero;
			
			if(mSourceSfx == null)
				mSourceSfx = mGameObjectSfx.AddComponent<AudioSource>();
		}
		
		if(mGameObjectMusic1 == null)
		{
			mGameObjectMusic1 = new GameObject("AudioSourceMusic1");
		}
		
		if(mGameObjectMusic1 != null)
		{
			mGameObjectMusic1.transform.parent = mMonobehaviorForCoroutines.transform;
			mGameObjectMusic1.transform.localPosition = Vector3.zero;
			
			if(mSourceMusic1 == null)
			{
				mSourceMusic1	= mGameObjectMusic1.AddComponent<AudioSource>();
				// Music sources start silent; a track becomes audible only through a fade-in.
				mSourceMusic1.volume = 0;
			}
		}
		
		if(mGameObjectMusic2 == null)
		{
			mGameObjectMusic2 = new GameObject("AudioSourceMusic2");
		}
		
		if(mGameObjectMusic2 != null)
		{
			mGameObjectMusic2.transform.parent = mMonobehaviorForCoroutines.transform;
			mGameObjectMusic2.transform.localPosition = Vector3.zero;
			
			if(mSourceMusic2 == null)
			{
				mSourceMusic2	= mGameObjectMusic2.AddComponent<AudioSource>();
				mSourceMusic2.volume = 0;
			}
		}
		
		if(mMonobehaviorForCoroutines == null)
		{
			return false;
		}
		
		return true;
	}
	
	
	/// <summary>
	/// SoundControllerMonitor calls this after each level load; clearing mIsInit makes init look up
	/// or create the listener in the new scene.
	/// </summary>
	static public void OnSceneChange()
	{
		devTrace("SoundController.OnSceneChange()");
		mIsInit = false;
		init();
	}
	
	
	// USEFUL PUBLIC SHORT CUTS
	//---------------------------------------------------------------------------------------------------
	
	static public void playSoundIDWithDelay(float _delayInSeconds, SoundMap.SoundID _id)
	{
		// Uses full volume (1) for the extra multiplier.
		playSoundIDWithDelay(_delayInSeconds, _id, 1);
	}
	
	static public void playSoundIDWithDelay(float _delayInSeconds, SoundMap.SoundID _id, float _volume)
	{
		init();
		
		// Without a monitor no coroutine can wait, so the sound plays at once instead of after the
		// delay.
		if(mMonobehaviorForCoroutines == null)
		{
			Debug.LogWarning("SoundController.playSoundIDWithDelay() :: Was not able to create a MonoBehavior to create a coroutine");
			playSoundID(_id, _volume);
		}
		else
		{
			mMonobehaviorForCoroutines.StartCoroutine(delayPlaySoundID(_delayInSeconds, _id, _volume));
		}
	}
		
	static private IEnumerator delayPlaySoundID(float _delayInSeconds, SoundMap.SoundID _id, float _volume)
	{
		// WaitForSeconds counts scaled game time, so a Time.timeScale of 0 holds the sound back
		// until time resumes.
		yield return new WaitForSeconds(_delayInSeconds);
		playSoundID(_id, _volume);
	}
	
	
	static public void playSoundID(SoundMap.SoundID _id)
	{
		// An index of -1 makes playSoundID take the group's next queued index.
		playSoundID(_id, 1, -1);
	}
	
	static public void playSoundID(SoundMap.SoundID _id, float _volume)
	{
		playSoundID(_id, _volume, -1);
	}
		
	/// <summary>
	/// Music loops go through the two music sources and the stored current track id. Every other
	/// type plays as a one-shot on the effects source, which can first fade out the music. The
	/// final volume is type volume × file relative volume × _volume: 0.8, 0.5 and 1 give 0.4.
	/// </summary>
	static public void playSoundID(SoundMap.SoundID _id, float _volume, int _soundIndex)
	{
		init();
		
		if(mListenerIsVerified)
		{
			SoundGroup linkedSoundGroup = SoundMap.getSoundObject(_id);
			
			int finalSoundIndex = _soundIndex;
			
			bool shouldMuteSound = getIsMute(linkedSoundGroup.SoundType);
			
			// An index outside SoundFiles is replaced by the group's next queued index; a group
			// with no files still yields -1, which the later branches treat as nothing to play.
			if(finalSoundIndex < 0 || finalSoundIndex >= linkedSoundGroup.SoundFiles.Length)
				finalSoundIndex = linkedSoundGroup.getSoundIndex();
			
			
			devTrace("SoundController.playSoundID () :: "+_id+" : "+linkedSoundGroup.SoundType);
			
			if(linkedSoundGroup.SoundType == SoundTypeID.MusicLoop)
			{
				// Only a different id starts a cross-fade; asking again for the current track
				// takes the else branch, which resumes or re-fades it in place.
				if(linkedSoundGroup.SoundID != mCurrentMusicTrackID)
				{
					devTrace(string.Format("-=-=-=-=-=- MUSIC CHANGE from {0} to {1}", mCurrentMusicTrackID, linkedSoundGroup.SoundID));
					
					// a different music track is playing, fade it out
					if(mCurrentMusicTrackID != SoundMap.SoundID.NoMusic && mCurrentMusicTrackID != SoundMap.SoundID.MusicNone)
					{
						devTrace("  fade the music out");
						// The outgoing track fades over the new group's DurationMusicFadeOutOther,
						// not over its own setting.
						AudioSource currentMusicSource = mMusicIsPlayingOnSource1 ? mSourceMusic1 : mSourceMusic2;
						
						FadeAudioLoop(currentMusicSource, 0, linkedSoundGroup.DurationMusicFadeOutOther);
					}
					
					// A muted or empty music group still becomes the current track id, so unmuting
					// through IsMuteMusic can start it later.
					if(shouldMuteSound || finalSoundIndex < 0)
					{
						// do not play it... just is the id that got passed in
						mCurrentMusicTrackID = linkedSoundGroup.SoundID;
					}
					else if(finalSoundIndex > -1)
					{
						// load the new track
						mCurrentMusicTrackID = linkedSoundGroup.SoundID;
						
						// Flipping first puts the new track on the source that is not fading out.
						mMusicIsPlayingOnSource1 = !mMusicIsPlayingOnSource1;
						
						AudioSource newMusicSource = mMusicIsPlayingOnSource1 ? mSourceMusic1 : mSourceMusic2;
						
						string		soundFile	= linkedSoundGroup.SoundFiles[finalSoundIndex];
						AudioClip	newClip		= getAudioClip(soundFile);
						float		volumeModifier	= linkedSoundGroup.RelativeVolume[finalSoundIndex];
						float		volumeDest		= getVolume(linkedSoundGroup.SoundType) * volumeModifier * _volume;
						
						if(newMusicSource != null)
						{
							devTrace(string.Format("  play music {0} on source {1}", linkedSoundGroup.SoundID, newMusicSource));
							
							// Time 0 restarts the clip from its beginning even if this source last
							// played it, and volume 0 makes the fade to volumeDest start from
							// silence.
							newMusicSource.volume	= 0;
							newMusicSource.clip		= newClip;
							newMusicSource.loop		= linkedSoundGroup.Loop;
							
							newMusicSource.time = 0;
							newMusicSource.Play();
							
							FadeAudioLoop(newMusicSource, volumeDest, linkedSoundGroup.DurationMusicFadeInThis);
						
						}
					}
				}
				else
				{
					devTrace("  same music file... check the mute property");
					// For a repeat request, mute fades the current source out. Otherwise the same
					// clip is resumed or faded to the new level, and a different clip from the
					// group replaces it on the same source without a cross-fade.
					if(mCurrentMusicTrackID != SoundMap.SoundID.NoMusic && mCurrentMusicTrackID != SoundMap.SoundID.MusicNone)
					{
						AudioSource currentMusicSource = mMusicIsPlayingOnSource1 ? mSourceMusic1 : mSourceMusic2;
						
						if(shouldMuteSound)
						{	
							FadeAudioLoop(currentMusicSource, 0, linkedSoundGroup.DurationMusicFadeOutOther);
						}
						else if(finalSoundIndex >= 0)
						{
							string		soundFile	= linkedSoundGroup.SoundFiles[finalSoundIndex];
							AudioClip	newClip		= getAudioClip(soundFile);
							float		volumeModifier	= linkedSoundGroup.RelativeVolume[finalSoundIndex];
							float		volumeDest		= getVolume(linkedSoundGroup.SoundType) * volumeModifier * _volume;
						
							if(currentMusicSource != null && currentMusicSource.clip != null && currentMusicSource.clip.Equals(newClip))
							{
								if (!currentMusicSource.isPlaying)
								{
									currentMusicSource.volume = 0;
									currentMusicSource.Play();
								}
								
								// Equal volumes start no fade; a changed type volume or _volume
								// fades the running track to the new level.
								if(currentMusicSource.volume != volumeDest)
									FadeAudioLoop(currentMusicSource, volumeDest, linkedSoundGroup.DurationMusicFadeInThis);
							}
							else
							{
								currentMusicSource.volume	= 0;
								currentMusicSource.clip		= newClip;
								currentMusicSource.loop		= linkedSoundGroup.Loop;
								
								currentMusicSource.time = 0;
								currentMusicSource.Play();
							
								FadeAudioLoop(currentMusicSource, volumeDest, linkedSoundGroup.DurationMusicFadeInThis);
							}
						}
					}
				}
			}
			else
			{
				// Flagged groups fade out the current music source and reset the track id to
				// NoMusic, so the next music request counts as a change and starts fresh.
				if(linkedSoundGroup.ThisSoundStopsMusic)
				{
					devTrace("  this is a "+linkedSoundGroup.SoundType+" and has been set to fade out the music");
					AudioSource currentMusicSource = mMusicIsPlayingOnSource1 ? mSourceMusic1 : mSourceMusic2;
					FadeAudioLoop(currentMusicSource, 0, linkedSoundGroup.DurationMusicFadeOutOther);
					mCurrentMusicTrackID = SoundMap.SoundID.NoMusic;
				}
				
				if(finalSoundIndex >= 0 && !shouldMuteSound)
				{
					AudioSource source = mSourceSfx;

					string		soundFile	= linkedSoundGroup.SoundFiles[finalSoundIndex];
					AudioClip	clip		= getAudioClip(soundFile);
					float		volumeModifier	= linkedSoundGroup.RelativeVolume[finalSoundIndex];
					float		volumeDest		= getVolume(linkedSoundGroup.SoundType) * volumeModifier * _volume;
					
					// A clip that cannot be loaded is logged, not thrown. With overlap protection
					// on, a repeat within OverlapProtectionDuration of the last play is dropped:
					// with 0.1 s, plays at 2.00 and 2.05 keep only the first.
					if(clip == null)
						Debug.LogError("Cannot load file for id "+_id + " :: "+soundFile + " - If this event does not have a sound, do not \"addSound\" to the sound group.");
					else if(linkedSoundGroup.OverlapProtectionEnabled && (Time.time - linkedSoundGroup.LastTimePlayedSound < linkedSoundGroup.OverlapProtectionDuration))
						devTrace("  can't play sound... too close to the last time we played the same sound");
					else
					{
						// PlayOneShot lets effects overlap on the single shared source; the
						// timestamp is recorded only when the sound actually plays.
						source.PlayOneShot(clip, volumeDest);
						if(linkedSoundGroup.OverlapProtectionEnabled)
							linkedSoundGroup.LastTimePlayedSound = Time.time;
					}
				}
			}
		}
	}
	
	
	
	
	
	//---------------------------------------------------------------------------------------------------
	
	static private void FadeAudioLoop(AudioSource _audioSource, float _destinationVolume, float _durationInSeconds)
	{
		devTrace("  FadeAudioLoop () :: "+_audioSource);
		// Sources that are not playing are ignored, so a fade-in must be requested after Play(). One
		// already at the target still takes it, which ends a fade toward another volume.
		if(_audioSource != null && _audioSource.isPlaying)
		{
			// Only the two music sources can fade; for any other source canFade stays false and no
			// coroutine starts.
			bool canFade = false;
			
			if(_audioSource.Equals(mSourceMusic1))
			{
				mMusicVolumeDest1 = _destinationVolume;
				// The rate is the signed volume gap divided by the duration: from 0 to 0.8 over 2
				// s gives 0.4 per second.
				mMusicChangePerSecond1 = (_destinationVolume - _audioSource.volume) / _durationInSeconds;
				canFade = true;
			}
			else if(_audioSource.Equals(mSourceMusic2))
			{
				mMusicVolumeDest2 = _destinationVolume;
				mMusicChangePerSecond2 = (_destinationVolume - _audioSource.volume) / _durationInSeconds;
				canFade = true;
			}
			
			// One coroutine serves both sources; a running one picks up the new target and rate on
			// its next step.
			if(!mIsRunningAudioFade && canFade)
				mMonobehaviorForCoroutines.StartCoroutine(UpdateAudioFade());
		}
	}
	
	
	/// <summary>
	/// Steps both music sources until each is within 0.03 of its target and then sets it exactly to
	/// the target. Sources whose target is 0 are stopped at the end, which frees them for the next
	/// cross-fade.
	/// </summary>
	static private IEnumerator UpdateAudioFade()
	{
		mIsRunningAudioFade = true;
		
		// Both flags start true so the loop runs at least one step even if the targets are already
		// reached.
		bool needToLoopFor1 = true;
		bool needToLoopFor2 = true;
		
		while(needToLoopFor1 || needToLoopFor2)
		{
			// Waits roughly one frame per step; each step moves rate times deltaTime toward the
			// target, never past it.
			yield return new WaitForSeconds(Time.deltaTime);
			
			// Worked example: at 0.4 per second and 60 frames per second each step adds about
			// 0.0067, so a fade from 0 to 0.8 takes about 2 s before the 0.03 snap.
			if(Mathf.Abs(mSourceMusic1.volume - mMusicVolumeDest1) > .03f)
			{
				mSourceMusic1.volume = Mathf.MoveTowards(mSourceMusic1.volume, mMusicVolumeDest1, Mathf.Abs(mMusicChangePerSecond1) * Time.deltaTime);

				needToLoopFor1 = true;
			}
			else
			{
				mSourceMusic1.volume = mMusicVolumeDest1;

				needToLoopFor1 = false;
			}

			if(Mathf.Abs(mSourceMusic2.volume - mMusicVolumeDest2) > .03f)
			{
				mSourceMusic2.volume = Mathf.MoveTowards(mSourceMusic2.volume, mMusicVolumeDest2, Mathf.Abs(mMusicChangePerSecond2) * Time.deltaTime);

				needToLoopFor2 = true;
			}
			else
			{
				mSourceMusic2.volume = mMusicVolumeDest2;

				needToLoopFor2 = false;
			}
		}
		
		// The exact compare works because the loop set the volume exactly to the target. A source
		// faded to 0 keeps playing silently until both fades finish.
		if(mMusicVolumeDest1 == 0)
		{
			mSourceMusic1.Stop();
		}
		
		if(mMusicVolumeDest2 == 0)
		{
			mSourceMusic2.Stop();
		}
		
		mIsRunningAudioFade = false;
	}
	
	//---------------------------------------------------------------------------------------------------
	
	static public float VolumeSfx
	{
		get{ return getVolume(SoundTypeID.SFX); }
		set{ setVolume(SoundTypeID.SFX, value); }
	}
	
	/// <summary>
	/// The setter stores the level for both MusicLoop and MusicSFX, but the getter reports only
	/// MusicLoop. A new level reaches a playing track only when that track is requested again.
	/// </summary>
	static public float VolumeMusic
	{
		get{ return getVolume(SoundTypeID.MusicLoop); }
		set
		{
			setVolume(SoundTypeID.MusicLoop, value);
			setVolume(SoundTypeID.MusicSFX, value);
		}
	}
	
	static public bool IsMuteSfx
	{
		get{ return getIsMute(SoundTypeID.SFX); }
		set{ setIsMute(SoundTypeID.SFX, value); }
	}
	
	/// <summary>
	/// Setting also re-requests the current track, which fades it out when muted or starts it again
	/// when unmuted, since playSoundID reads the flag just stored.
	/// </summary>
	static public bool IsMuteMusic
	{
		get{ return getIsMute(SoundTypeID.MusicLoop); }
		set
		{
			setIsMute(SoundTypeID.MusicLoop, value);
			setIsMute(SoundTypeID.MusicSFX, value);
			
			playSoundID(mCurrentMusicTrackID);
		}
	}


	
	//---------------------------------------------------------------------------------------------------

	static private void initVolumes()
	{
		devTrace("SoundController.initVolumes()");
		
		if(mVolumeSettings == null)
			mVolumeSettings = new Dictionary<SoundTypeID, float>();
		
		if(mIsMuteSettings == null)
			mIsMuteSettings = new Dictionary<SoundTypeID, bool>();
		
		// Every SoundTypeID value is loaded, so both caches hold an entry for each type after the
		// first init.
		SoundTypeID[] typeIDs = (SoundTypeID[])System.Enum.GetValues(typeof(SoundTypeID));
	
		foreach(SoundTypeID id in typeIDs)
		{
			// On first run this copies saved PlayerPrefs values into the dictionaries; on later
			// inits the cached values are written back unchanged.
			mIsMuteSettings[id]	= getIsMute(id);
			mVolumeSettings[id]	= getVolume(id);
		}
	}


	static private bool getIsMute(SoundTypeID _type)
	{
		// Reads the cache first; the saved key is "sndMute" plus the type name, and a missing key
		// counts as not muted.
		init();
		
		if(mIsMuteSettings.ContainsKey(_type))
			return mIsMuteSettings[_type];
		
		string keyMute = "sndMute"+_type.ToString();
		
		return PlayerPrefs.GetInt(keyMute, 0) == 1;
	}
	
	static private void setIsMute(SoundTypeID _type, bool _isMute)
	{
		init();
		
		mIsMuteSettings[_type] = _isMute;
		
		string keyMute = "sndMute"+_type.ToString();
		
		// Each change is saved at once, so a setting changed just before quitting persists.
		PlayerPrefs.SetInt(keyMute, _isMute ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	static private float getVolume(SoundTypeID _type)
	{
		init();
		
		if(mVolumeSettings.ContainsKey(_type))
			return mVolumeSettings[_type];
		
		string keyVol = "sndVol"+_type.ToString();
		
		// A type with no saved volume defaults to full volume, 1.
		return PlayerPrefs.GetFloat(keyVol, 1);
	}
	
	static private void setVolume(SoundTypeID _type, float _volume)
	{
		init();
		
		mVolumeSettings[_type] = _volume;
		
		string keyVol = "sndVol"+_type.ToString();
		
		PlayerPrefs.SetFloat(keyVol, _volume);
		PlayerPrefs.Save();
	}
	
	
	/// <summary>
	/// Clips that fail to load are not cached, so each later request for that path calls
	/// Resources.Load again and gets null.
	/// </summary>
	static private AudioClip getAudioClip(string _soundFile)
	{
		if(!mLoadedAudioClips.ContainsKey(_soundFile))
		{
			AudioClip newClip = Resources.Load(_soundFile) as AudioClip;
			
			if(newClip != null)
			{
				mLoadedAudioClips[_soundFile] = newClip;
			}
			
			return newClip;
			
		}
		else
			return mLoadedAudioClips[_soundFile];
	}
	
	static private void devTrace(string _stringToTrace)
	{
		if(SHOW_TRACES)
			Debug.Log(_stringToTrace);
	}
}
