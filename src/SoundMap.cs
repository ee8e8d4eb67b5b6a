using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Static catalogue mapping each SoundID to a SoundGroup of clip paths and volumes; built lazily on
/// first lookup.
/// </summary>
public class SoundMap
{
	public enum SoundID
	{
				
		NoSound,
		UITap,							// Finger tap on the UI button
		UITapBad,						// Finger tap on the UI button that is disabled
		UnlockArtifact,					// Artifact was unlocked!
		ExplosionGoingDown,				// explode inside tunnel going down
		SmashGoingDown,					// explode on ground going down
		SmashGoingUp,					// explode on ceiling going up (gameover)
		ExplosionDownSmall,				// in air
		ExplosionDownMed,				// in air
		ExplosionDownBig,				// in air
		PickupExplosionSmall,			// resting on ground, ready to go
		PickupExplosionMed,				// resting on ground, ready to go
		PickupExplosionBig,				// resting on ground, ready to go
		PickupExplosionPingSmall,		// hovering above ground, ready to be picked up
		PickupExplosionPingMed,			// hovering above ground, ready to be picked up
		PickupExplosionPingBig,			// hovering above ground, ready to be picked up
		PlaceExplosionSmall,			// placed on the ground
		PlaceExplosionMed,				// placed on the ground
		PlaceExplosionBig,				// placed on the ground
		BrakeStart,						// briefly between getting in contact and before brake engages
		BrakeLoop,						// loop of speed dropping
		NoMusic,
		MusicLost,
		MusicNone						// no music track playing
	}

	private static bool hasBeenInit; //= false
	private static Dictionary<SoundID, SoundGroup> soundGroups;
	private static readonly bool SHOW_TRACES = false;

	/// <summary>
	/// Runs its body only once; every public lookup calls it first, so no setup call is needed
	/// elsewhere.
	/// </summary>
	private static void init()
	{
		if (!hasBeenInit)
		{
			// Set before filling the dictionary so a re-entrant call cannot rebuild it.
			hasBeenInit = true;
			
			soundGroups = new Dictionary<SoundID, SoundGroup>();
			SoundGroup soundGroup;

			// NoSound is registered with no clips so it looks up cleanly without triggering the
			// missing-sound warning.
			soundGroup = new SoundGroup (SoundID.NoSound);
			soundGroups [soundGroup.SoundID] = soundGroup;
			
			soundGroup = new SoundGroup (SoundID.UITap);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/UI_tap", 1.0f);

			soundGroup = new SoundGroup (SoundID.UITapBad);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/UI_tap_disabled", 1.0f);

			soundGroup = new SoundGroup (SoundID.UnlockArtifact);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/CollectArtifact", 1.0f);

			soundGroup = new SoundGroup (SoundID.ExplosionGoingDown);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/InsideExplosion", 1.0f);

			soundGroup = new SoundGroup (SoundID.SmashGoingDown);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/SmashGround", 1.0f);

			soundGroup = new SoundGroup(SoundID.SmashGoingUp);
			soundGroups[soundGroup.SoundID] = soundGroup;
			soundGroup.addSound("Sounds/crash", 1.0f);

			// Small, medium and big in-air explosions share one clip for now; give each its own
			// addSound to vary them.
			soundGroup = new SoundGroup (SoundID.ExplosionDownSmall);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/Explosion", 1.0f);

			soundGroup = new SoundGroup (SoundID.ExplosionDownMed);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/Explosion", 1.0f);

			soundGroup = new SoundGroup (SoundID.ExplosionDownBig);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/Explosion", 1.0f);

			soundGroup = new SoundGroup (SoundID.PickupExplosionSmall);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/pickup_small", 1.0f);

			soundGroup = new SoundGroup (SoundID.PickupExplosionMed);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/pickup_med", 1.0f);

			soundGroup = new SoundGroup (SoundID.PickupExplosionBig);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/pickup_large", 1.0f);

			// Placing a bomb reuses the pickup clips of the matching size.
			soundGroup = new SoundGroup (SoundID.PlaceExplosionSmall);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/pickup_small", 1.0f);

			soundGroup = new SoundGroup (SoundID.PlaceExplosionMed);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/pickup_med", 1.0f);

			soundGroup = new SoundGroup (SoundID.PlaceExplosionBig);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/pickup_large", 1.0f);

			// The hovering ping groups are registered without clips, so they exist but play
			// nothing.
			soundGroup = new SoundGroup (SoundID.PickupExplosionPingSmall);
			soundGroups [soundGroup.SoundID] = soundGroup;

			soundGroup = new SoundGroup (SoundID.PickupExplosionPingMed);
			soundGroups [soundGroup.SoundID] = soundGroup;

			soundGroup = new SoundGroup (SoundID.PickupExplosionPingBig);
			soundGroups [soundGroup.SoundID] = soundGroup;

			soundGroup = new SoundGroup (SoundID.BrakeStart);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/brake_8bit3", 0.9f);

			soundGroup = new SoundGroup (SoundID.BrakeLoop);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/brake_noise", 0.5f);

			// Music groups take the MusicLoop type; NoMusic has no clip and only fades other music
			// out over one second.
			soundGroup = new SoundGroup (SoundID.NoMusic, SoundTypeID.MusicLoop);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.Loop = false;
			soundGroup.DurationMusicFadeOutOther = 1f;

			soundGroup = new SoundGroup (SoundID.MusicLost, SoundTypeID.MusicLoop);
			soundGroups [soundGroup.SoundID] = soundGroup;
			soundGroup.addSound ("Sounds/MusicLoop2", 0.4f);
			soundGroup.Loop = true;
			soundGroup.DurationMusicFadeInThis = 0.1f;
			
			// Way at the bottom - confirm that every soundGroup that could be defined has been
			SoundMap.SoundID[] values = (SoundMap.SoundID[])Enum.GetValues (typeof(SoundMap.SoundID));
			// Only warns; any SoundID left out here is still created empty on demand by
			// getSoundObject.
			foreach (SoundMap.SoundID sound_id in values) 
			{
				if (!soundGroups.ContainsKey (sound_id)) 
				{
					Debug.LogWarning ("Do not have sound defined for sound event " + sound_id);
				}
			}
		}
	}

	// This first method called will setup all the sound possibilities
	public static SoundGroup getSoundObject (SoundMap.SoundID _soundID)
	{
		// Lazy setup happens here, so the first call to this method pays for building the whole
		// table.
		init ();

		if (soundGroups.ContainsKey (_soundID)) 
		{
			return soundGroups [_soundID];
		} 
		else
		{
			// Unknown IDs get an empty group that is cached, so later lookups return the same
			// instance rather than failing.
			SoundGroup sg = new SoundGroup (_soundID);
			soundGroups [sg.SoundID] = sg;
			return sg;
		}
	}
	
	private static void devTrace(string _stringToTrace)
	{
		if (SHOW_TRACES) 
		{
			Debug.Log(_stringToTrace);
		}
	}
}
