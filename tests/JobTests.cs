// One test for each job of the game, through the levels that example/ builds, driven as the host drives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class JobTests : GameTest
{
	/// <summary>
	/// Wraps value as variables1 in the XML of the remote settings download; tests put it in
	/// RemoteServer.Body so the local proxy answers 200 with it.
	/// </summary>
	static string Settings(int value) =>
		"<?xml version=\"1.0\"?><RemoteVariablesContainer><RemoteVariable><RemoteVariableXML><variables1>" + value +
		"</variables1></RemoteVariableXML></RemoteVariable></RemoteVariablesContainer>";

	[Fact]
	public void Launch_PlacesThePreloaderCameraAndLoadsTheNextLevels()
	{
		// toTitle: false makes Play return right after boot, while the preloader still exists and
		// before any frame has run.
		Play p = new Play(toTitle: false);
		GameplayPreloader preloader = Play.Find<GameplayPreloader>();
		Transform camera = preloader.mMainCamera.transform;
		// One frame is enough for the preloader to place its camera, destroy itself and start
		// remote loading; the camera was taken beforehand, and Unity's == null is true for a
		// destroyed object.
		p.Frames(1);
		Assert.Equal(new Vector3(0, 29, -10), camera.localPosition);
		Assert.True(preloader == null);
		Assert.NotNull(Play.Find<RemoteLoadingManager>());
		p.Until(() => G != null, 120);
	}

	[Fact]
	public void RemoteSettings_FallBackToTheBundledCopy_SaveTheServerCopy_AndPreferItAfterwards()
	{
		// Body starts null because GameTest.Dispose clears it after every test, so the proxy
		// answers 502; by the test's name, location 0 is the bundled copy.
		Play p = new Play();
		Assert.Contains("Error: 502 Bad Gateway", p.Output.ToString());
		Assert.Equal(0, RemoteLoadingManager.locationLoadedFrom);

		RemoteServer.Body = Settings(7);
		// Restart keeps DataDir, so the 200 answer is saved as RemoteVariableContainer.xml there
		// and reported as location 2.
		p = p.Restart();
		Assert.Equal(2, RemoteLoadingManager.locationLoadedFrom);
		Assert.True(File.Exists(Path.Combine(p.DataDir, "RemoteVariableContainer.xml")));

		// With the server failing again, the saved file wins as location 1 and still carries
		// variables1 = 7.
		RemoteServer.Body = null;
		p = p.Restart();
		Assert.Equal(1, RemoteLoadingManager.locationLoadedFrom);
		Assert.Equal(7, RemoteVariables.Instance.variables1);
	}

	[Fact]
	public void Title_WipesDataWithoutAVersion_ReadsStatsBack_ShowsTheVersionAndTheTapPromptAfterTwoSeconds()
	{
		// This seed writes a best depth but no PlayerPrefsVersion, so the game wipes it to 0 and
		// writes version 1.0; the second seed sets the version first through SeenTutorial, so 300
		// survives as BEST 300.
		Play p = new Play(() => PlayerPrefs.SetInt("MaxDepthReached", 300));
		Assert.Equal(0, Gameplay.mStatMaxTunnelDepth);
		Assert.Equal("1.0", PlayerPrefs.GetString("PlayerPrefsVersion"));
		Assert.Contains("LabelVersion (60,20) \"1.0.1.35\"", p.Shown());
		Assert.DoesNotContain("TapPrompt", p.Shown());
		p.Run("wait 2");
		Assert.Contains("TapPrompt (240,160) \"TAP TO PLAY\"", p.Shown());

		p = new Play(() => { Play.SeenTutorial(); PlayerPrefs.SetInt("MaxDepthReached", 300); });
		Assert.Equal(300, Gameplay.mStatMaxTunnelDepth);
		Assert.Equal("BEST 300", G.mLabelDepthBest.text);
	}

	[Fact]
	public void Tutorial_RunsEveryStepOnTheFirstTap_ThenIsMarkedSeenAndSlidesTheHudIn()
	{
		Play p = new Play();
		// Without SeenTutorial the first tap runs the tutorial, which waits at its Tap step for a
		// second tap; each wait allows 900 frames.
		p.Run("press 240 360", "release");
		p.Until(() => p.Output.ToString().Contains("requires : Tap"), 900);
		p.Run("press 240 360", "release");
		p.Until(() => p.Output.ToString().Contains("tutorial complete"), 900);
		// Takes the text after the first colon of each step line, so a line ending "requires :
		// Tap" gives "Tap"; the six steps must come in this order.
		string[] steps = p.Output.ToString().Split('\n').Where(l => l.Contains("next step requires")).Select(l => l.Split(':')[1].Trim()).ToArray();
		Assert.Equal(new[] { "Duration", "DepthGoingDown", "Speed", "Tap", "DepthGoingUp", "Speed" }, steps);
		Assert.Equal(1, PlayerPrefs.GetInt("HasSeenTutorial"));
		p.Run("wait 0.6");
		Assert.Contains("LabelDepth (470,710)", p.Shown());
	}

	[Fact]
	public void Run_StartsOnATap_FallsAndBrakesWithSpace()
	{
		Play p = new Play(Play.SeenTutorial).StartRun();
		Assert.Contains("ea=PlayGame+-+START", p.Output.ToString());
		p.Run("wait 1");
		// Negative speed means falling, as BrakeToStopAt also reads it: after one second the
		// elevator is over 2 down and falling faster than 4.
		Assert.True(G.mElevDepthCurrent > 2 && G.mElevSpeedCurrent < -4);
		// The label follows the shaft's depth, not the elevator's (three times it, rounded up, as
		// the blast test checks), so it reads 100 while the elevator is only metres down.
		Assert.Equal("DEPTH 100", G.mLabelDepth.text);
		Assert.True(G.mArtTimerGoingDown.gameObject.activeSelf);
		Assert.True(G.mArtMiniMap.mMinerPosition.transform.localPosition.y < -0.05f);
		float speed = G.mElevSpeedCurrent;
		int mark = p.Mark;
		// Holding Space for 0.2 seconds raises the speed toward zero and starts the brake sound,
		// sparks and brake art.
		p.Run("key space down", "wait 0.2");
		Assert.True(G.mElevSpeedCurrent > speed);
		Assert.Contains("play brake_8bit3", p.Since(mark));
		Assert.True(G.mParticleBrakesTop.enableEmission);
		Assert.Equal(-0.15f, G.mArtElevator.mBrakeTopLeft.transform.localPosition.x);
	}

	[Fact]
	public void Blast_StopAtTheBottomDropsTheBomb_WhichBlowsHalfASecondLaterAndDeepensTheShaft()
	{
		Play p = new Play(Play.SeenTutorial).StartRun();
		float tunnel = G.mTunnelDepth;
		// Aiming half a metre past the bottom lands on it softly, which drops the bomb; bomb
		// records where the elevator rests.
		p.BrakeToStopAt(tunnel + 0.5f);
		float bomb = G.mElevDepthCurrent;
		Assert.True(G.mArtExplosive.activeSelf);
		// These two waits bracket the half-second fuse: shown at 0.4 s, gone by 0.55 s.
		p.Run("wait 0.4");
		Assert.True(G.mArtExplosive.activeSelf);
		p.Run("wait 0.15");
		Assert.False(G.mArtExplosive.activeSelf);

		// Expected gain is 0.8 of power minus the gap from bomb to bottom, divided by 0.8; with no
		// gap it is 20/3 ≈ 6.667, and the feedback reads +20.
		float power = 20f / 3f, gain = (power * 0.8f - (tunnel - bomb)) / 0.8f;
		Assert.Equal(tunnel + gain, G.mTunnelDepth, 3);
		// The blast throws the elevator upward, at a positive speed above 0.4 times the old depth.
		Assert.True(G.mElevSpeedCurrent > 0.4f * tunnel);
		Assert.Equal("DEPTH " + Mathf.CeilToInt(G.mTunnelDepth * 3), G.mLabelDepth.text);
		Assert.Contains("FeedbackDepth (240,170) \"+" + Mathf.RoundToInt(gain * 3) + "\"", p.Shown());
		// Ground tiles cover the depth plus 14: a depth of 40 gives ceil(54 / 12.7) = 5 tiles.
		Assert.Equal(Mathf.CeilToInt((G.mTunnelDepth + 14) / 12.7f), Play.Children(G.mArtGroundHolder).Count(c => c.name.StartsWith("GroundTile")));
		Assert.Contains(Play.Children(G.mArtGroundHolder).Select(c => c.GetComponent<TunnelMask>()).Where(m => m != null), m => m.mMask[2].transform.localScale.x > 2f);
	}

	[Theory]
	[InlineData(0f, "Small_Bomb", "")]
	[InlineData(18.5f, "Large_Bomb", "LARGE BOMB")]
	[InlineData(50f, "Mega_Bomb", "MEGA BOMB")]
	public void Pickup_StopNearTheTopPicksTheBombByBrakingSpeed_AndRestartsTheFuse(float blastSpeed, string bomb, string feedback)
	{
		Play p = new Play(Play.SeenTutorial).StartRun();
		p.Blast();
		// The blast leaves the elevator rising; the override sets a faster rise for the larger
		// bombs, while the 0 case keeps the blast's own speed.
		if (blastSpeed > 0) G.mElevSpeedCurrent = blastSpeed;
		int mark = p.Mark;
		// Stopping near the top picks the bomb by that speed; the loose range allows for the
		// whole-frame depth reads.
		p.BrakeToStopAt(0);
		Assert.True(G.mElevDepthCurrent < 1 && G.mElevDepthCurrent > -3.5f);
		Assert.Contains("ea=Bomb_Pickup+-+Bomb_Type&el=" + bomb, p.Since(mark));
		if (feedback != "") Assert.Contains("\"" + feedback + "\"", p.Shown());
		float depth = G.mTunnelDepth;
		// Fuse length is sqrt(depth) times a factor falling from 1.1 to 0.95 as depth nears 100:
		// depth 40 gives 6.325 × 1.04 ≈ 6.578 seconds.
		Assert.Equal(Mathf.Sqrt(depth) * (1.1f - Mathf.Min(1f, depth / 100f) * 0.15f), G.mTimerDownTotal, 4);
		Assert.True(G.mArtTimerGoingDown.gameObject.activeSelf);
	}

	[Fact]
	public void Death_CrashAtTheBottomSavesStats_ReportsToTheHostPage_AndShowsGameOverAfterOneAndAHalfSeconds()
	{
		Play p = new Play(Play.SeenTutorial).StartRun();
		// With no braking the elevator falls until it crashes, within Until's default 3600 frames.
		p.Until(() => !G.mElevIsInPlay);
		string output = p.Output.ToString();
		Assert.Contains("ea=EndGame_CrashBottom", output);
		Assert.Contains("ea=PlayGame+-+DeathType&el=Crash_Bottom", output);
		Assert.Contains("Host page call: kongregate.stats.submit(\"MaxDepth\", 100)", output);
		Assert.Equal(1, PlayerPrefs.GetInt("TimesDiedBottom"));
		Assert.Equal(100, PlayerPrefs.GetInt("MaxDepthReached"));
		Assert.True(G.mArtElevator.mArtElevatorSmashedAtBottom.activeSelf);
		// Hidden at 1.4 s and shown by 2.1 s, bracketing the delay of one and a half seconds.
		p.Run("wait 1.4");
		Assert.DoesNotContain("LabelEndDepth", p.Shown());
		p.Run("wait 0.7");
		Assert.Contains("LabelEndDepth (240,480) \"DEPTH 100\"", p.Shown());
	}

	[Fact]
	public void GameOver_ShowsDepthAndBest_AndTheNextTapStartsANewRun()
	{
		Play p = new Play(Play.SeenTutorial).ToGameOver();
		string shown = p.Shown();
		Assert.Contains("\"DEPTH 100\"", shown);
		// No best was seeded, so this first death is a new best.
		Assert.Contains("LabelEndBest (240,440) \"NEW BEST!\"", shown);
		p.StartRun();
		Assert.Equal("DEPTH 100", G.mLabelDepth.text);
		Assert.Equal("BEST 100", G.mLabelDepthBest.text);
		p.Run("wait 0.1");
		// The new run clears the end panel within 0.1 s, while the HUD keeps the best.
		Assert.DoesNotContain("LabelEndDepth", p.Shown());
	}

	[Fact]
	public void HardHat_ABlastNearItCollectsIt_SavesIt_AndShowsTheCollectedPopup()
	{
		Play p = new Play(Play.SeenTutorial).StartRun();
		// A shaft bottom of 37 makes this blast collect the first collectible, a hard hat.
		G.mTunnelDepth = 37f;
		int mark = p.Mark;
		p.Blast();
		Assert.Contains("ea=Collected_Item+-+ItemCollected&el=Hard+Hat+1", p.Since(mark));
		ArtifactDefinition hat = GroundAndArtifactManager.Instance.GetFullArtifactList().First(a => a.mIsCollectible);
		// With one artifact collected, the saved list is just its ID.
		Assert.Equal(hat.mArtifactID.ToString(), PlayerPrefs.GetString("ArtifactsUnlocked"));
		// The collect sound and artifact button come within 0.5 s, the popup text within another
		// 0.5 s.
		p.Run("wait 0.5");
		Assert.Contains("play CollectArtifact once", p.Since(mark));
		Assert.True(GroundAndArtifactManager.Instance.mArtArtifactButton.activeSelf);
		p.Run("wait 0.5");
		Assert.Contains("TextArtifactUnlocked (240,590) \"Hard Hat / COLLECTED\"", p.Shown());

		p = p.Restart();
		Assert.Equal(1, GroundAndArtifactManager.Instance.GetNumberOfCollectedArtifacts());
	}

	[Fact]
	public void StatsPanel_OpensWithNumbersAndRows_DragsAndCoasts_AndCloses()
	{
		Play p = new Play(() => { Play.SeenTutorial(); PlayerPrefs.SetInt("MaxDepthReached", 250); PlayerPrefs.SetInt("TimesDied", 4); });
		// The button at (115,620) opens the stats panel, and 0.6 s lets it slide in.
		p.Run("press 115 620", "release", "wait 0.6");
		string shown = p.Shown();
		Assert.Contains("TextMaxDepth (390,660) \"250\"", shown);
		Assert.Contains("TextMinersKilled (390,615) \"4\"", shown);
		// Seeded best and deaths show as 250 and 4, with 0 of 16 hats collected and one row per
		// hat.
		Assert.Contains("\"0 of 16 / Hard Hats / Collected\"", shown);
		Assert.Contains("TextDepth (258,95) \"110\"", shown);
		ArtifactDisplayOnSummary[] rows = Play.Children(G.mArtArtifactCollection.ArtifactGroupHolder).Select(r => r.GetComponent<ArtifactDisplayOnSummary>()).ToArray();
		Assert.Equal(16, rows.Length);
		// Rows alternate their depth text between left and right pivots.
		Assert.Equal(UIWidget.Pivot.Left, rows[0].TextDepth.pivot);
		Assert.Equal(UIWidget.Pivot.Right, rows[1].TextDepth.pivot);
		// Dispose empties the row's holder, but the children are gone only after the next frame.
		rows[0].Dispose();
		p.Frames(1);
		Assert.Empty(Play.Children(rows[0].ArtifactHolder));

		Transform panel = G.mArtArtifactCollection.transform;
		p.Run("press 240 300", "move 240 305", "move 240 310");
		float dragged = panel.localPosition.y;
		// A 10-pixel drag in two steps moves the panel 10 × 2.97 × 689 / 720 ≈ 28.42.
		Assert.Equal(10 * 2.97f * 689f / 720f, dragged, 2);
		// After release the panel keeps coasting up, then stops: two reads 0.5 s apart must match.
		p.Run("release", "wait 2");
		Assert.True(panel.localPosition.y > dragged);
		float coasted = panel.localPosition.y;
		p.Run("wait 0.5");
		Assert.Equal(coasted, panel.localPosition.y);

		p.Run("press 115 620", "release", "wait 0.6");
		Assert.DoesNotContain("TextMaxDepth", p.Shown());
	}

	[Fact]
	public void Mute_TogglesSoundAndMusic_IsSaved_AndSwapsTheButtonTexture()
	{
		Play p = new Play(Play.SeenTutorial);
		// Launch sends Unmute_Sounds; the mute button sends Mute_Sounds, swaps the texture and
		// mutes music too.
		Assert.Contains("ea=Unmute_Sounds", p.Output.ToString());
		p.Run("press 380 620", "release");
		Assert.Contains("ButtonMute (380,620) [SoundOff]", p.Shown());
		Assert.Contains("ea=Mute_Sounds", p.Output.ToString());
		Assert.True(SoundController.IsMuteMusic);

		// After a restart the saved mute shows SoundOff once the buttons slide in, and a tap plays
		// no tap sound.
		p = p.Restart();
		p.Run("wait 0.6");
		Assert.Contains("ButtonMute (380,620) [SoundOff]", p.Shown());
		int mark = p.Mark;
		p.Run("press 240 360", "release");
		Assert.DoesNotContain("play UI_tap", p.Since(mark));
	}

	/// <summary>Dies at the bottom and waits for the game over panel, with the A/B options on.</summary>
	static Play ToGameOverWithOptions(Action seed)
	{
		Play p = new Play(seed);
		// Set after the Play is built, since its constructor's ResetStatics puts every static back
		// to its first value.
		Gameplay.OPTION_DISPLAY_A_B_OPTIONS = true;
		return p.ToGameOver();
	}

	[Fact]
	public void ClearSavedData_WipesTheStatsAndBringsTheTutorialBack()
	{
		Play p = ToGameOverWithOptions(() => { Play.SeenTutorial(); PlayerPrefs.SetInt("TimesDied", 9); });
		// Nine seeded deaths plus this crash make 10.
		Assert.Equal(10, Gameplay.mStatMinersKilled);
		// The button at (120,226) zeroes the stats and the tutorial flag, so the next tap starts
		// the tutorial within 10 frames.
		p.Run("press 120 226", "release");
		Assert.Equal(0, Gameplay.mStatMinersKilled);
		Assert.Equal(0, Gameplay.mStatMaxTunnelDepth);
		Assert.Equal(0, PlayerPrefs.GetInt("HasSeenTutorial"));
		p.Run("press 240 160", "release");
		p.Until(() => p.Output.ToString().Contains("need to start tutorial"), 10);
	}

	[Fact]
	public void Options_EachCheckboxAtItsShownPointFlipsOnlyItsBool_AndTheFullScreenTapStaysFree()
	{
		Play p = ToGameOverWithOptions(Play.SeenTutorial);
		// Nine cheat options carry a checkbox, each naming a bool field of Gameplay.
		UI_CheckBoxToggle[] toggles = Play.Find<UIManager>().cheatOptions.Select(o => o.GetComponent<UI_CheckBoxToggle>()).Where(t => t != null).ToArray();
		Assert.Equal(9, toggles.Length);
		// Values reads each named field from Gameplay by reflection; Row returns the show output
		// from that option's line onward.
		bool[] Values() => toggles.Select(t => (bool)typeof(Gameplay).GetField(t.mBooleanNameToChange).GetValue(G)).ToArray();
		string Row(string shown, string name) => shown.Substring(shown.IndexOf("  Option " + name + " ("));
		for (int i = 0; i < toggles.Length; i++)
		{
			// The press point comes from the option's line, so "(120,300)" becomes "120 300".
			string point = Row(p.Shown(), toggles[i].mBooleanNameToChange).Split('(', ')')[1].Replace(',', ' ');
			bool[] before = Values();
			int mark = p.Mark;
			p.Run("press " + point, "release");
			// Every line written during the press must start with "> ", so the press prints
			// nothing else.
			Assert.All(p.Since(mark).Split('\n', StringSplitOptions.RemoveEmptyEntries), l => Assert.StartsWith("> ", l));
			Assert.Equal(before.Select((value, j) => j == i ? !value : value), Values());
			string row = Row(p.Shown(), toggles[i].mBooleanNameToChange);
			// The line after the option's own starts with a Check entry exactly when its bool is
			// now true.
			Assert.Equal(!before[i], row.Substring(row.IndexOf('\n') + 1).StartsWith("  Check"));
		}

		// A tap in the middle starts a new run without OnClearSavedData, so the kill count stays.
		int killed = Gameplay.mStatMinersKilled, start = p.Mark;
		p.Run("press 240 360", "release");
		p.Until(() => p.Since(start).Contains("PlayGame+-+START"), 600);
		Assert.DoesNotContain("OnClearSavedData", p.Since(start));
		Assert.Equal(killed, Gameplay.mStatMinersKilled);
	}

	[Fact]
	public void StoreButtons_TrackTheClickAndOpenTheStoreFromTheHostPage()
	{
		Play p = new Play(Play.SeenTutorial).ToGameOver();
		int mark = p.Mark;
		// Each store button is tracked as an event and opens its store through the host page.
		p.Run("press 130 160", "release", "press 350 160", "release");
		string output = p.Since(mark);
		Assert.Contains("ea=Click_availableOnIOS", output);
		Assert.Contains("Host page eval: window.open('https://itunes.apple.com/", output);
		Assert.Contains("ea=Click_availableOnAndroid", output);
		Assert.Contains("Host page eval: window.open('https://play.google.com/", output);
	}

	[Fact]
	public void Sound_MusicCrossFadesBetweenTwoSources_AndEffectsPlayOnce()
	{
		Play p = new Play(Play.SeenTutorial).StartRun();
		// The start tap plays once on the effects source; the death starts the music loop on the
		// first music source.
		Assert.Contains("Audio AudioSourceSfx: play UI_tap once", p.Output.ToString());
		p.Until(() => !G.mElevIsInPlay);
		Assert.Contains("Audio AudioSourceMusic1: play MusicLoop2 (loop)", p.Output.ToString());
		// That source is a private static field, read by reflection to check its volume, which is
		// 0.4 half a second after the death.
		AudioSource music1 = (AudioSource)typeof(SoundController).GetField("mSourceMusic1", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		p.Run("wait 0.5");
		Assert.Equal(0.4f, music1.volume, 3);

		p.Run("wait 2");
		int mark = p.Mark;
		p.StartRun();
		p.Run("wait 1.2");
		// The next run stops that loop and leaves the source at volume 0, and the following death
		// plays the loop on the second source.
		Assert.Contains("Audio AudioSourceMusic1: stop MusicLoop2", p.Since(mark));
		Assert.Equal(0f, music1.volume);
		p.Until(() => !G.mElevIsInPlay);
		Assert.Contains("Audio AudioSourceMusic2: play MusicLoop2 (loop)", p.Since(mark));

		mark = p.Mark;
		// A sound delayed by 0.5 s is absent at 0.4 s and played by 0.6 s.
		SoundController.playSoundIDWithDelay(0.5f, SoundMap.SoundID.UITapBad);
		p.Run("wait 0.4");
		Assert.DoesNotContain("UI_tap_disabled", p.Since(mark));
		p.Run("wait 0.2");
		Assert.Contains("play UI_tap_disabled once", p.Since(mark));
	}

	[Fact]
	public void Analytics_SendOneHitPerParameter_AndTimedEventsEndBeforeTheirParameters()
	{
		Play p = new Play(Play.SeenTutorial);
		int mark = p.Mark;
		// Each parameter becomes its own hit, in the dictionary's order, with ea as "event - name"
		// encoded with + for spaces and the value as el.
		AnalyticsManager.TrackEvent(AnalyticsManager.EventID.Collected_Item, new Dictionary<string, string> { { "gold", "3" }, { "depth", "90" } });
		// An event with no parameters sends no hit, so only four hits are expected.
		AnalyticsManager.TrackEvent(AnalyticsManager.EventID.ViewStats, new Dictionary<string, string>());
		// Stopping a timed event sends END first, then one hit per parameter.
		AnalyticsManager.TrackTimedEventStop(AnalyticsManager.TimedEventID.PlayGame, new Dictionary<string, string> { { "DeathType", "Fuse" } });
		Assert.Equal(new[]
		{
			"Analytics hit: t=event&ec=Mineshaft&ea=Collected_Item+-+gold&el=3&av=1.0.1.35",
			"Analytics hit: t=event&ec=Mineshaft&ea=Collected_Item+-+depth&el=90&av=1.0.1.35",
			"Analytics hit: t=event&ec=Mineshaft&ea=PlayGame+-+END&av=1.0.1.35",
			"Analytics hit: t=event&ec=Mineshaft&ea=PlayGame+-+DeathType&el=Fuse&av=1.0.1.35",
		}, p.Since(mark).Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')));
	}

	[Fact]
	public void Ads_NoAdIsReadyOnThisBuild_SoTheBannerCallsDoNothingAndNoAdShows()
	{
		new Play(Play.SeenTutorial);
		bool called = false;
		// No ad is ready: ShowAdIfReady returns false without calling back, and the banner calls
		// leave no ad displayed.
		Assert.False(AdManager.Instance.ShowAdIfReady(() => called = true));
		AdManagerForAdmob.ShowBanner();
		AdManagerForAdmob.HideBanner();
		Assert.False(AdManager.AdIsDisplayed);
		Assert.False(called);
	}

	[Fact]
	public void Cameras_AreFittedToTheScreen_AndTheViewportCameraToItsCorners()
	{
		new Play(Play.SeenTutorial);
		Assert.Equal(7.5f, G.mCameraGameplay.orthographicSize, 4);
		Assert.Equal(1f, Scenes.UICamera.orthographicSize, 4);
		Camera viewport = Play.Find<UIViewport>().camera;
		// The viewport rect is 40 and 400 over 480 across, 110 and 500 over 720 up, and its
		// orthographic size equals its height fraction.
		Assert.Equal(40f / 480f, viewport.rect.x, 4);
		Assert.Equal(110f / 720f, viewport.rect.y, 4);
		Assert.Equal(400f / 480f, viewport.rect.width, 4);
		Assert.Equal(500f / 720f, viewport.rect.height, 4);
		Assert.Equal(500f / 720f, viewport.orthographicSize, 4);
	}

	[Fact]
	public void Buttons_HoldingABrakeButtonBrakes_AndTheBlastAnimationDestroysItself()
	{
		Play p = new Play(Play.SeenTutorial).StartRun();
		p.Run("wait 0.5");
		float speed = G.mElevSpeedCurrent;
		// Holding the brake button at (240,180) slows the fall; after release it falls faster than
		// 1 again.
		p.Run("press 240 180", "wait 0.2");
		Assert.True(G.mElevSpeedCurrent > speed);
		p.Run("release", "wait 0.2");
		Assert.True(G.mElevSpeedCurrent < -1);

		p.Blast();
		// The explosion exists just after the blast and has destroyed itself within 0.9 s.
		GameObject explosion = Play.Children(G.mArtGroundHolder).Single(c => c.name == "ExplosionInTunnel");
		p.Run("wait 0.9");
		Assert.True(explosion == null);
	}

	[Fact]
	public void LibraryPieces_SortingLayerIsSet_StatsRowsAreTiled_AndArraysJoin()
	{
		new Play(() => { Play.SeenTutorial(); PlayerPrefs.SetInt("MaxDepthReached", 50); });
		Renderer marker = G.mArtMaxDepth.GetComponent<Renderer>();
		Assert.Equal("Foreground", marker.sortingLayerName);
		Assert.Equal(5, marker.sortingOrder);
		Assert.Equal(UISprite.Type.Tiled, G.mArtArtifactCollection.BackgroundHolder.transform.GetChild(0).GetComponent<UITiledSprite>().type);
		// Adding 3 to [1, 2] and joining gives "1,2,3".
		Assert.Equal("1,2,3", ArrayTools.joinArray(ArrayTools.addToBuiltinArray(new[] { 1, 2 }, 3)));
	}
}
