// The rules, branches and error paths that the jobs rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a Play session and checks the game through G, saved PlayerPrefs, the shown
/// screen items and the logged output.
/// </summary>
public class RuleTests : GameTest
{
	[Fact]
	public void RemoteSettings_ADownloadWithADtdIsRefused_AndAfterTenSecondsTheLocalCopyIsUsed()
	{
		// The body declares an internal DTD with one entity and uses it inside variables1, so
		// parsing it must hit the DTD check.
		RemoteServer.Body = "<?xml version=\"1.0\"?><!DOCTYPE x [<!ENTITY e \"1\">]><RemoteVariablesContainer><RemoteVariable>" +
			"<RemoteVariableXML><variables1>&e;</variables1></RemoteVariableXML></RemoteVariable></RemoteVariablesContainer>";
		// toTitle: false leaves the session in the remote settings load instead of moving it on to
		// the title.
		Play p = new Play(toTitle: false);
		// For 9 * 60 frames the refused download must leave G null and log a message naming the
		// DTD.
		p.Frames(9 * 60);
		Assert.Null(G);
		Assert.Contains("DTD", p.Output.ToString());
		// The game only appears once the timeout gives up on the download, and the loader then
		// records location 0.
		p.Until(() => G != null, 90);
		Assert.Contains("Took too long getting xml", p.Output.ToString());
		Assert.Equal(0, RemoteLoadingManager.locationLoadedFrom);
	}

	[Fact]
	public void Blast_ABombDroppedFarAboveTheBottomDigsNothing()
	{
		Play p = new Play(Play.SeenTutorial).StartRun();
		float tunnel = G.mTunnelDepth;
		// Braking to a stop at 10 sets the bomb off high in the shaft. Once the explosive art is
		// hidden, the tunnel depth must not have changed and the depth feedback must read "+0".
		p.BrakeToStopAt(10);
		p.Until(() => !G.mArtExplosive.activeSelf);
		Assert.Equal(tunnel, G.mTunnelDepth);
		Assert.Contains("FeedbackDepth (240,170) \"+0\"", p.Shown());
	}

	[Theory]
	[InlineData(-7.5f, false)]
	[InlineData(-8.5f, true)]
	public void Bottom_OnlyAHitFasterThanEightMetresASecondCrashes(float speed, bool crash)
	{
		Play p = new Play(Play.SeenTutorial).StartRun();
		// The elevator is placed 0.05 above the tunnel bottom, so within 10 frames it meets the
		// bottom at the given downward speed.
		G.mArtElevator.transform.localPosition = new Vector3(0, 0.05f - G.mTunnelDepth, 0);
		G.mElevSpeedCurrent = speed;
		p.Frames(10);
		Assert.Equal(crash, !G.mElevIsInPlay);
		// A hit slow enough to survive keeps the run going, and the explosive art stays active.
		Assert.Equal(!crash, G.mArtExplosive.activeSelf);
	}

	[Theory]
	[InlineData(7.5f, false)]
	[InlineData(8.5f, true)]
	public void Top_OnlyARiseFasterThanEightMetresASecondBurstsThrough(float speed, bool burst)
	{
		Play p = new Play(Play.SeenTutorial).StartRun();
		// The blast comes first, so the shaft is open above before the elevator is set at 3.45 and
		// moving up.
		p.Blast();
		G.mArtElevator.transform.localPosition = new Vector3(0, 3.45f, 0);
		G.mElevSpeedCurrent = speed;
		p.Frames(10);
		Assert.Equal(burst, !G.mElevIsInPlay);
	}

	[Fact]
	public void Burst_SlowsTimeBlowsTheShackApartAndRecordsTheHeightReached()
	{
		Play p = new Play(Play.SeenTutorial).StartRun();
		p.Blast();
		p.Until(() => !G.mElevIsInPlay);
		Assert.Contains("ea=EndGame_CrashTop", p.Output.ToString());
		// At the burst, time is slowed to 0.2 and every shack part is handed to physics by turning
		// off isKinematic.
		Assert.Equal(0.2f, Time.timeScale, 3);
		Assert.All(Play.Children(G.mArtShack), part => Assert.False(part.rigidbody2D.isKinematic));
		// The height record is saved, and then submitted to kongregate with that same value. Time
		// scale is back at 1 and one death at the top is counted.
		p.Until(() => PlayerPrefs.GetInt("MaxHeightReached") > 0, 600);
		Assert.Contains("kongregate.stats.submit(\"MaxHeight\", " + PlayerPrefs.GetInt("MaxHeightReached") + ")", p.Output.ToString());
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, PlayerPrefs.GetInt("TimesDiedTop"));
	}

	[Fact]
	public void Fuse_RunningOutEndsTheRun_AndOnAFreshSaveItsHintComesAtOnce()
	{
		Play p = new Play(Play.SeenTutorial).StartRun();
		// With 0.05 left on the fuse, the run must end by fuse within 10 and show the elevator
		// blown up on its way down.
		G.mTimerDownRemaining = 0.05f;
		p.Until(() => !G.mElevIsInPlay, 10);
		Assert.Contains("ea=EndGame_Fuse", p.Output.ToString());
		Assert.True(G.mArtElevator.mArtElevatorExplodedGoingDown.activeSelf);
		// On a fresh save, the fuse hint takes the place of the end depth label and the flag that
		// it was seen is stored.
		p.Run("wait 2.2");
		string shown = p.Shown();
		Assert.Contains("RemindFuse", shown);
		Assert.DoesNotContain("LabelEndDepth", shown);
		Assert.Equal(1, PlayerPrefs.GetInt("HasSeenFuseRemedial"));
		// A tap at (240, 360) dismisses the hint, and the end depth label then shows.
		p.Run("press 240 360", "release", "wait 0.6");
		shown = p.Shown();
		Assert.DoesNotContain("RemindFuse", shown);
		Assert.Contains("LabelEndDepth", shown);
	}

	[Fact]
	public void Remedial_TheThirdCrashInARowAtTheBottomBringsTheBrakeHint()
	{
		Play p = new Play(Play.SeenTutorial);
		// Three game overs are played in one session, and only the third, i == 2, shows the brake
		// hint.
		for (int i = 0; i < 3; i++)
		{
			p.ToGameOver();
			Assert.Equal(i == 2, p.Shown().Contains("RemindBrakeDown"));
		}
	}

	[Fact]
	public void ToggleBrake_APressHoldsTheBrakeOnUntilTheNextPress()
	{
		Play p = new Play(Play.SeenTutorial).StartRun();
		// With the brake set to toggle, one press and release holds the pad at -0.15. A second
		// press and release returns it to -0.25.
		G.OPTION_TOGGLE_BRAKE = true;
		Transform pad = G.mArtElevator.mBrakeTopLeft.transform;
		p.Run("wait 0.3", "press 240 540", "release", "wait 0.1");
		Assert.Equal(-0.15f, pad.localPosition.x);
		p.Run("press 240 540", "release", "wait 0.1");
		Assert.Equal(-0.25f, pad.localPosition.x);
	}

	/// <summary>
	/// Each readout divided by 3 gives a hat's mDepth, for example 110 / 3 ≈ 36.67. The gaps grow
	/// by 20 each step: 40, 60, 80 and so on.
	/// </summary>
	static readonly float[] HardHatReadouts = { 110, 150, 210, 290, 390, 510, 650, 810, 990, 1190, 1410, 1650, 1910, 2190, 2490, 2810 };

	[Fact]
	public void HardHats_SixteenSitAtTheirDepths_OtherFindsKeepFourAway_OrAllCountWithCollectEverything()
	{
		new Play(Play.SeenTutorial);
		GroundAndArtifactManager manager = GroundAndArtifactManager.Instance;
		List<ArtifactDefinition> list = manager.GetFullArtifactList();
		ArtifactDefinition[] hats = list.Where(a => a.mIsCollectible).ToArray();
		Assert.Equal(16, manager.GetNumberOfCollectibleArtifacts());
		Assert.Equal(HardHatReadouts.Select(d => d / 3f), hats.Select(h => h.mDepth));
		Assert.All(hats, h => Assert.Equal("Hard Hat", h.mDisplayName));
		// Every artifact that is not a hat lies at least 4 depth units from every hat.
		Assert.All(list.Where(a => !a.mIsCollectible), a => Assert.All(hats, h => Assert.True(Math.Abs(a.mDepth - h.mDepth) >= 4f)));
		// The IDs, once sorted, run 0 to Count - 1, so there are no gaps and no duplicates.
		Assert.Equal(Enumerable.Range(0, list.Count), list.Select(a => a.mArtifactID).OrderBy(id => id));

		// Running the definition again with collect everything on marks every artifact
		// collectible, and the count follows.
		G.OPTION_COLLECT_EVERYTHING = true;
		manager.DefineCollectibleArtifacts();
		Assert.All(manager.GetFullArtifactList(), a => Assert.True(a.mIsCollectible));
		Assert.Equal(manager.GetFullArtifactList().Count, manager.GetNumberOfCollectibleArtifacts());
	}

	[Fact]
	public void Unlock_TakesHatsDeeperThanTheMinAndUpToTheMax_SavesTheirIds_AndReadsThemBack()
	{
		Play p = new Play(Play.SeenTutorial);
		GroundAndArtifactManager manager = GroundAndArtifactManager.Instance;
		ArtifactDefinition[] hats = manager.GetFullArtifactList().Where(a => a.mIsCollectible).ToArray();
		// The range excludes its minimum and includes its maximum. A hat exactly at the minimum
		// stays locked, and a hat exactly at the maximum unlocks.
		manager.CheckForUnlockedArtifact(hats[0].mDepth, hats[1].mDepth);
		Assert.False(hats[0].mIsUnlocked);
		Assert.True(hats[1].mIsUnlocked);
		// Hats 0 and 2 are added after hat 1, which is already unlocked and is not written again.
		// The saved list keeps the order of unlocking, 1,0,2.
		manager.CheckForUnlockedArtifact(0, hats[2].mDepth + 1);
		Assert.Equal(hats[1].mArtifactID + "," + hats[0].mArtifactID + "," + hats[2].mArtifactID, PlayerPrefs.GetString("ArtifactsUnlocked"));
		Assert.Equal(3, manager.GetNumberOfCollectedArtifacts());

		// After a restart, the unlock flags are read back from the saved IDs, and the fourth hat
		// stays locked.
		p = p.Restart();
		hats = GroundAndArtifactManager.Instance.GetFullArtifactList().Where(a => a.mIsCollectible).ToArray();
		Assert.Equal(new[] { true, true, true, false }, hats.Take(4).Select(h => h.mIsUnlocked));
		Assert.Equal(3, GroundAndArtifactManager.Instance.GetNumberOfCollectedArtifacts());
	}

	[Fact]
	public void SoundGroup_GivesEveryVariantOnceBeforeRepeating_OrInOrderInSequenceMode()
	{
		SoundGroup group = new SoundGroup(SoundMap.SoundID.UITap);
		for (int i = 0; i < 5; i++) group.addSound("Sounds/variant" + i);
		// In shuffled mode the first five draws are each index once, in any order.
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Enumerable.Range(0, 5).Select(_ => group.getSoundIndex()).OrderBy(i => i));
		group.PlaySoundsInSequence = true;
		// Switching to sequence mode then gives 0 to 4 and wraps to 0. A NoSound group has no
		// index and gives -1.
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 0 }, Enumerable.Range(0, 6).Select(_ => group.getSoundIndex()));
		Assert.Equal(-1, new SoundGroup(SoundMap.SoundID.NoSound).getSoundIndex());
	}

	[Fact]
	public void Music_MuteFadesTheTrackOutAndStopsIt_UnmuteStartsItAgain_AndVolumeIsSaved()
	{
		Play p = new Play(Play.SeenTutorial);
		SoundController.playSoundID(SoundMap.SoundID.MusicLost);
		p.Run("wait 0.5");
		// Only log lines after this mark are searched, so the stop must come from the mute.
		int mark = p.Mark;
		SoundController.IsMuteMusic = true;
		p.Run("wait 1");
		Assert.Contains("Audio AudioSourceMusic1: stop MusicLoop2", p.Since(mark));
		// A fade-in shorter than a few frames must still stop at its target. The catalogue lives for the
		// whole test run, so the game's own duration is put back.
		SoundGroup lost = SoundMap.getSoundObject(SoundMap.SoundID.MusicLost);
		float fadeIn = lost.DurationMusicFadeInThis;
		lost.DurationMusicFadeInThis = 0.075f;
		try
		{
			SoundController.IsMuteMusic = false;
			p.Run("wait 0.5");
			Assert.Contains("Audio AudioSourceMusic1: play MusicLoop2 (loop)", p.Since(mark));
			// The private static music source is read by reflection, and its volume must have
			// settled at 0.4.
			Assert.Equal(0.4f, ((AudioSource)typeof(SoundController).GetField("mSourceMusic1", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).volume, 3);
		}
		finally
		{
			lost.DurationMusicFadeInThis = fadeIn;
		}
		// Muting the music must leave the effects unmuted.
		Assert.False(SoundController.IsMuteSfx);

		// The music volume must survive a restart, and the effects volume keeps its value of 1.
		SoundController.VolumeMusic = 0.5f;
		p = p.Restart();
		Assert.Equal(0.5f, SoundController.VolumeMusic);
		Assert.Equal(1f, SoundController.VolumeSfx);
	}

	[Fact]
	public void Sound_ALevelLoadFindsTheNewLevelsListener()
	{
		Play p = new Play(Play.SeenTutorial);
		// After a level load, a tap sound must still play on the effects source, and the private
		// listener field must hold an object again.
		Application.LoadLevel("GameScene");
		p.Run("wait 0.1");
		int mark = p.Mark;
		SoundController.playSoundID(SoundMap.SoundID.UITap);
		Assert.Contains("Audio AudioSourceSfx: play UI_tap once", p.Since(mark));
		Assert.True(((Component)typeof(SoundController).GetField("mAudioListener", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)) != null);
	}

	/// <summary>
	/// Builds one equal width value for each mask slice.
	/// </summary>
	static List<float> All(float value) => Enumerable.Repeat(value, TunnelMask.NUMBER_OF_MASK_SLICES).ToList();

	/// <summary>The width of the last slice drawn, less its random jagged edges.</summary>
	static float Width(TunnelMask mask)
	{
		// Each step of jag on either side adds 0.1 to the slice scale, so it is taken off to leave
		// only the requested width.
		int jag = 0;
		foreach (string side in new[] { "mCurrentPixelVarientLeft", "mCurrentPixelVarientRight" })
			jag += (int)typeof(TunnelMask).GetField(side, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		return mask.mMask[TunnelMask.NUMBER_OF_MASK_SLICES - 1].transform.localScale.x - jag * 0.1f;
	}

	[Fact]
	public void TunnelMask_EachBlastExposesAShareOfWhatIsLeft_AtAnOddNumberOfTenths()
	{
		new Play(Play.SeenTutorial);
		TunnelMask mask = ((GameObject)UnityEngine.Object.Instantiate(G.mPrefabTunnelMask)).GetComponent<TunnelMask>();
		// The removal share is fixed at 0.5. Two calls with 1 widen the last slice from 3.5 to
		// 4.5, and a call with 0 and true gives 1.5.
		TunnelMask.MAX_PERCENTAGE_TO_REMOVED = 0.5f;
		mask.setTunnelWidth(All(1f), false);
		Assert.Equal(3.5f, Width(mask), 3);
		mask.setTunnelWidth(All(1f), false);
		Assert.Equal(4.5f, Width(mask), 3);
		mask.setTunnelWidth(All(0f), true);
		Assert.Equal(1.5f, Width(mask), 3);
		// A width of -1 collapses the first slice to zero scale and hides its left outline.
		mask.setTunnelWidth(All(-1f), false);
		Assert.Equal(0f, mask.mMask[0].transform.localScale.x);
		Assert.False(mask.mOutlineL[0].activeSelf);
	}

	[Fact]
	public void Timer_PulsesInItsLastSecondsAndBurnsTheFuseInTwentiethSteps()
	{
		new Play(Play.SeenTutorial);
		TimerDisplay timer = G.mArtTimerGoingDown;
		timer.SetBoomSize(TimerDisplay.BoomSize.BIG);
		// At 5 of 10 the body keeps its normal colour, the mask scale is 0.5 and the sparks sit at
		// 0.65.
		timer.SetTimerPercent(5f, 10f);
		Assert.Equal((Color)timer.mColorBodyNormal, timer.mBodyBig.color);
		Assert.Equal(0.5f, timer.mParentMaskTrans.localScale.y);
		Assert.Equal(0.65f, timer.mSparksTrans.localPosition.y, 4);
		timer.SetTimerPercent(4.37f, 10f);
		// At 4.37 of 10 the scale is 0.55, a multiple of one twentieth, rather than 0.437 or
		// 0.563.
		Assert.Equal(0.55f, timer.mParentMaskTrans.localScale.y, 4);
		// At 0.03 the body shows the pulse minimum colour, and at 0.1 and at 4.1 the pulse maximum
		// colour.
		timer.SetTimerPercent(0.03f, 10f);
		Assert.Equal((Color)timer.mColorBodyPulseMin, timer.mBodyBig.color);
		timer.SetTimerPercent(0.1f, 10f);
		Assert.Equal((Color)timer.mColorBodyPulseMax, timer.mBodyBig.color);
		timer.SetTimerPercent(4.1f, 10f);
		Assert.Equal((Color)timer.mColorBodyPulseMax, timer.mBodyBig.color);
	}

	[Fact]
	public void ArrayTools_BuildNewArraysAndJoinThemLeavingTheirInputsAlone()
	{
		// The array helpers return new arrays, and first keeps its two items.
		int[] first = { 1, 2 };
		Assert.Equal(new[] { 1, 2, 3 }, ArrayTools.addToBuiltinArray(first, 3));
		Assert.Equal(new[] { 1, 2 }, first);
		Assert.Equal(new[] { "a", "b", "c" }, ArrayTools.concatArrays(new[] { "a" }, new[] { "b", "c" }));
		Assert.Equal(new[] { 1, 2, 3 }, ArrayTools.concatArrays(new List<int> { 1 }, new List<int> { 2, 3 }));
		// Joining an empty array gives "". A null item gives an empty field between separators,
		// and with no separator given, items are joined by commas.
		Assert.Equal("", ArrayTools.joinArray(new int[0]));
		Assert.Equal("a;;c", ArrayTools.joinArray(new[] { "a", null, "c" }, ";"));
		Assert.Equal("True,False", ArrayTools.joinArray(new[] { true, false }));
		Assert.Equal("x-y", ArrayTools.joinArray(new List<char> { 'x', 'y' }, "-"));
	}
}
