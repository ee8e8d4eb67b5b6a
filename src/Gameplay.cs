/*
 * Drives the whole play loop of a tunnel-digging elevator game from one MonoBehaviour. Awake and
 * Start load saved stats from PlayerPrefs, ResetGame rebuilds the scene, and a camera tween that
 * arrives at the shed calls StartGame. Each frame while in play, Update works out the elevator
 * speed from brake input, clamps the position at the tunnel ends, counts down the fuse and the
 * placed bomb, and moves the tutorial on; stopping at the bottom drops a bomb and stopping near
 * the top picks the next bomb size. A detonation deepens mTunnelDepth, and drawTunnel extends the
 * tiles, artifacts and mask damage to match. Crashes and fuse expiry go through FailGame, then a
 * delayed game-over or remedial screen, then a tap that loops back to ResetGame; instance fields
 * carry the run state and statics carry lifetime stats and tutorial flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gameplay : MonoBehaviour {
	/// <summary>
	/// When true, devTrace passes its text to Debug.Log; when false, every devTrace call prints
	/// nothing.
	/// </summary>
	private static readonly bool SHOW_TRACES = true;

	public static readonly string VERSION				= "1.0.1.35";
	/// <summary>
	/// Written under KEY_FOR_VERSION_NUMBER on every Awake. Only a missing stored value forces a
	/// wipe there; a different non-empty stored value keeps the existing data and is simply
	/// overwritten with this one.
	/// </summary>
	public static readonly string VERSION_FOR_PLAYER_PREFS = "1.0";

	/// <summary>
	/// Awake hands this to Application.targetFrameRate, and OnChangeTimeScale derives
	/// Time.fixedDeltaTime from it, e.g. 60 at time scale 1 gives a physics step of 1/60 s.
	/// </summary>
	private static readonly int 	FRAMES_PER_SECOND_TARGET	= 60; 			// 30 or 60

	public static bool		OPTION_DISPLAY_A_B_OPTIONS	= false;
	/// <summary>
	/// Read once in Awake: when set, every PlayerPrefs entry is deleted before the version key is
	/// rewritten. Awake also turns it on by itself when no version key is stored.
	/// </summary>
	public bool				OPTION_RESET_STORED_DATA	= false;
	/// <summary>
	/// Makes checkElevatorPosition clamp the elevator at both ends instead of calling the crash
	/// handlers; the fuse in updateTimer can still end the run.
	/// </summary>
	public bool 			OPTION_MAKE_INVINCIBLE		= false;
	/// <summary>
	/// When set, ResetGame and each bomb pickup at the top replace the bomb power with
	/// BOOM_POWER_CHEAT, after the size-specific sounds and visuals have already been chosen.
	/// </summary>
	public bool				OPTION_DIG_MASSIVE_HOLES	= false;
	/// <summary>
	/// When true, artifacts are checked in a window around the bomb at detonation; when false,
	/// checkElevatorPosition checks the elevator's own depth every frame once it is below
	/// mStatMaxUnlockDepth.
	/// </summary>
	public bool 			OPTION_COLLECT_WITH_EXPLOSION = true;
	/// <summary>
	/// Picks the speed-scaled brake formulas in updateElevatorSpeed; when false, the flat _CONST
	/// brake values are used in both directions.
	/// </summary>
	public bool				OPTION_VARIABLE_BRAKE_SPEED = true;
	public bool				OPTION_SHOW_BRAKE_BUTTON	= false;
	/// <summary>
	/// When set, the brake button sprite switches to the on art as braking starts and back to the
	/// off art as it ends.
	/// </summary>
	public bool				OPTION_SHOW_BRAKE_STATE		= false;
	/// <summary>
	/// Makes the brake buttons latch: each press flips the flag and releases are ignored. The
	/// latched flags are cleared when a bomb is dropped and when the elevator turns back down at
	/// the top.
	/// </summary>
	public bool				OPTION_TOGGLE_BRAKE			= false;
	public bool				OPTION_COLLECT_EVERYTHING	= false;
	/// <summary>
	/// Combined with the saved seen-tutorial flag in Start and OnClearSavedData; both must allow
	/// it, so false here means the tutorial is not offered.
	/// </summary>
	private bool			OPTION_SHOW_TUTORIAL		= true;
	private bool			OPTION_VIBRATE_DEVICE		= false;
	public static readonly bool	OPTION_IS_TESTING_ADS	= true;

	/// <summary>
	/// Assigned in Awake so that other scripts can reach the live game controller without a scene
	/// lookup.
	/// </summary>
	public static Gameplay	Instance;


	/// <summary>
	/// PlayerPrefs key names. Changing any of these strings leaves data saved under the old name
	/// unread, so the matching stat starts again from its default.
	/// </summary>
	private static readonly string	KEY_FOR_VERSION_NUMBER			= "PlayerPrefsVersion";
	public static readonly string	KEY_FOR_UNLOCKED_ARTIFACTS		= "ArtifactsUnlocked";
	private static readonly string	KEY_FOR_MAX_TUNNEL_DEPTH		= "MaxDepthReached";
	public static readonly string	KEY_FOR_MAX_UNLOCKED_DEPTH		= "MaxDepthUnlocked";
	private static readonly string	KEY_FOR_SEEN_TUTORIAL			= "HasSeenTutorial";
	private static readonly string	KEY_FOR_SEEN_FUSE_REMEDIAL		= "HasSeenFuseRemedial";
	private static readonly string	KEY_FOR_MINERS_KILLED			= "TimesDied";
	private static readonly string	KEY_FOR_MINERS_KILLED_BOTTOM 	= "TimesDiedBottom";
	private static readonly string	KEY_FOR_MINERS_KILLED_TOP 		= "TimesDiedTop";
	private static readonly string	KEY_FOR_MINERS_KILLED_FUSE 		= "TimesDiedFuse";
	private static readonly string	KEY_FOR_BOMB_PICKUP				= "TimesBombPickup";
	private static readonly string	KEY_FOR_BOMB_PICKUP_SMALL		= "TimesBombPickupSmall";
	private static readonly string	KEY_FOR_BOMB_PICKUP_MED			= "TimesBombPickupMed";
	private static readonly string	KEY_FOR_BOMB_PICKUP_LARGE		= "TimesBombPickupLarge";
	private static readonly string	KEY_FOR_BOMB_EXPLOSION 			= "TimesExplosion";
	private static readonly string	KEY_FOR_BOMB_EXPLOSION_SMALL 	= "TimesExplosionSmall";
	private static readonly string	KEY_FOR_BOMB_EXPLOSION_MED		= "TimesExplosionMed";
	private static readonly string	KEY_FOR_BOMB_EXPLOSION_LARGE	= "TimesExplosionLarge";
	private static readonly string	KEY_FOR_MAX_HEIGHT				= "MaxHeightReached";

	public static bool 		SKIP_INTRO					= false;

	/// <summary>
	/// Converts world units to the depth shown to the player: TUNNEL_STARTING_DEPTH of 100/3 units
	/// reads as about 100, and ResetGame divides the best readout by this ratio to place the
	/// max-depth marker.
	/// </summary>
	public static readonly float	DEPTH_TO_READOUT_RATIO		= 3f; 		// this is to match up with the debugger


	// --- UI
	public int		mTunnelDepthReadout;
	public bool 		Z_UI______________________;
	public UILabel	mLabelDepth;
	public UILabel	mLabelDepthBest;
	public UILabel	mLabelVersion;
	public GameObject	mButtonBrakeTop;
	public GameObject	mButtonBrakeBottom;
	public GameObject	mButtonFullScreenTap;
	public GameObject	mButtonArtifactScroll;
	public GameObject	mButtonArtifactArrow;
	public GameObject	mButtonMute;
	public GameObject	mButtonArtifactOpen;
	public GameObject	mButtonArtifactClose;
	/// <summary>
	/// Slid between POS_ARTIFACT_COLLECTION_ON and _OFF by OnTapArtifactButton, and redrawn through
	/// DrawUpdatedState each time it opens.
	/// </summary>
	public ArtifactAndStatsDisplay	mArtArtifactCollection;
	/// <summary>
	/// Swapped onto the mute button's UITexture in Awake and OnToggleMute to match
	/// SoundController.IsMuteSfx.
	/// </summary>
	public Texture			mArtSoundIsOn,
							mArtSoundIsOff;
	/// <summary>
	/// ResetGame puts back the off sprite; the on sprite is shown only while braking with
	/// OPTION_SHOW_BRAKE_STATE set.
	/// </summary>
	public Sprite			mArtBrakeButtonOn,
							mArtBrakeButtonOff;

	// --- prefabs
	public bool 		Z_PREFABS______________________;
	public GameObject	mPrefabSky;
	public GameObject	mPrefabExplosion;
	public GameObject	mPrefabExplosionInTunnel;
	public GameObject	mPrefabFeedbackLabel;
	/// <summary>
	/// Parent for the feedback labels spawned by showFeedbackDown and showFeedbackUp, which place
	/// them in this holder's local space.
	/// </summary>
	public GameObject	mFeedbackHolder;
	public GameObject	mPrefabTunnelMask;
	public GameObject	mRagDollMiner;


	// -- art objects
	public bool 		Z_ART______________________;
	/// <summary>
	/// Tweened between the POS_CAMERA_ positions by iTween before play, then moved on y every frame
	/// by updateCamera once mHasPlayedOnce is true.
	/// </summary>
	public Camera		mCameraGameplay;
	public GameObject	mArtSkyHolder;
	public GameObject	mArtShack;
	public GameObject	mArtShackBackground;
	/// <summary>
	/// Its transform's local y is the source of the elevator depth: checkElevatorPosition reads and
	/// negates it each frame and writes it back when clamping.
	/// </summary>
	public ElevatorArt	mArtElevator;
	/// <summary>
	/// Once the elevator is in parts, updateCamera follows the helmet's rigidbody when the depth is
	/// zero or more, and the torso's when it is above ground.
	/// </summary>
	public GameObject	mArtMinerHelmet;
	/// <summary>
	/// The torso's vertical velocity turning negative after a top burst is what Update treats as
	/// the peak of the flight for the max-height stat.
	/// </summary>
	public GameObject	mArtMinerRagDollTorso;
	public GameObject	mArtGroundHolder;
	public GameObject	mArtTunnelHolder;
	public GameObject	mArtGroundArtifactHolder;
	public GameObject	mArtTunnelBottom;
	public GameObject	mArtExplosive;
	public GameObject	mArtMaxDepth;
	/// <summary>
	/// Shows the fuse fraction and the size of the carried bomb; it is active only while the fuse
	/// is running (see setTimerDownVisible).
	/// </summary>
	public TimerDisplay	mArtTimerGoingDown;
	/// <summary>
	/// Given mElevDepthCurrent divided by the tunnel depth at the start of the current descent, so
	/// 1.0 means the bottom as it was when the descent began.
	/// </summary>
	public MiniMap		mArtMiniMap;
	public GameObject	mArtTapAnimation;
	public GameObject	mArtHandAnimation;
	public GameObject	mArtCursorAnimation;
	/// <summary>
	/// Brake spark emitters. updateElevatorArt sets their rate, start speed and simulation space
	/// from the speed, and turns emission off whenever the elevator is not braking or is stopped.
	/// </summary>
	public ParticleSystem	mParticleBrakesTop,
							mParticleBrakesBot;
	public GameObject	mArtBrakeButton;


	// --- elevator current state
	public bool			Z_ELEVATOR_runtime_____________________;
	/// <summary>
	/// True from StartGame until FailGame. It gates the in-play branch of Update and decides
	/// whether updateCamera runs from Update or from FixedUpdate.
	/// </summary>
	public bool 		mElevIsInPlay					= false; 		// starts when button is pressed
	/// <summary>
	/// Set by OnElevatorStop on the first zero-speed frame so its turnaround logic runs once per
	/// stop; Update clears it on the next frame with nonzero speed.
	/// </summary>
	private bool		mElevIsStopped					= true; 		// has it been stopped in an explosion or in a crash?
	/// <summary>
	/// These two flags are always set and cleared together in updateElevatorSpeed, so either one
	/// being true means the brake is on.
	/// </summary>
	private bool		mElevIsBrakingDown				= false;		// ==> which might cause these...
	private bool		mElevIsBrakingUp				= false;		// ==> ...states to be slightly different
	/// <summary>
	/// Positive downward; negative values mean the elevator is above ground, down to
	/// ELEVATOR_TOP_LIMIT.
	/// </summary>
	public float		mElevDepthCurrent 				= 0f;		// in meters
	/// <summary>
	/// Picks the sign of the acceleration, which brake formula applies, and which kind of stop
	/// OnElevatorStop acts on.
	/// </summary>
	private Direction 	mElevDirection					= Direction.DOWN;
	public float		mElevAccelCurrent				= 0f; 		// in meters/second
	/// <summary>
	/// Positive is up and negative is down. updateElevatorSpeed clamps it to exactly 0 when it
	/// crosses against mElevDirection, which is how a stop is detected.
	/// </summary>
	public float		mElevSpeedCurrent				= 0f; 		// in meters/second
	/// <summary>
	/// When true, speeds beyond ELEV_TERM_VEL_UP or ELEV_TERM_VEL_DOWN are damped back toward those
	/// limits in updateElevatorSpeed.
	/// </summary>
	private bool		mTerminalVelocityActive			= true;


	// --- explosive runtime
	public bool 		Z_EXPLOSIVES_runtime_____________________;
	/// <summary>
	/// Counts down in updateTimer only while the fuse display is visible; reaching zero or less
	/// ends the run as Fuse_Exploded.
	/// </summary>
	public float			mTimerDownRemaining				= 0;
	public float			mTimerDownTotal					= 0;
	/// <summary>
	/// True from ResetGame until StartGame, and during tutorial steps marked GamePaused; while it
	/// is true the in-play physics, timers and elevator art stop updating.
	/// </summary>
	private bool			mIsPaused						= false;
	/// <summary>
	/// False from DropExplosive until DetonateExplosive, so no braking is possible during the
	/// bomb's 0.5 s wait; ResetGame turns it back on.
	/// </summary>
	private bool			mBrakeEnabled					= true;
	/// <summary>
	/// These timers use -1 as inactive. Update counts down only values above zero and fires once
	/// the value drops below zero.
	/// </summary>
	private float			mTimeUntilShowTitle				= 0;
	private float			mTimeUntilBoom					= 0;
	private float			mTimeUntilShowGameOver			= 0;
	private float			mTimeUntilPromptToTouch			= 0;
	/// <summary>
	/// Static, so it outlives the instance; counted down with real time in Update while a paused
	/// tutorial step waits on a Duration trigger.
	/// </summary>
	static float			mTimeUntilNextTutorialStep		= 0;
	/// <summary>
	/// Parallel lists filled in Start: index i of mShackPartsLoc holds the resting local position
	/// of mShackParts[i], which ResetGame tweens the part back to.
	/// </summary>
	private List<GameObject>	mShackParts						= null;
	private List<Vector3>		mShackPartsLoc					= null;
	/// <summary>
	/// These tile lists only grow. drawTunnel and updateCamera compare their Count against the
	/// number of tiles the current depth needs and add only the shortfall.
	/// </summary>
	private List<GameObject>	mSkyTiles						= null;
	private List<GameObject>	mGroundTiles					= null;
	private List<GameObject>	mTunnelTiles					= null;
	private List<GameObject>	mArtifactObjects				= null;
	private List<TunnelMask>	mTunnelMaskTiles				= null;
	/// <summary>
	/// Bottom of the dug tunnel in world units. It is set to TUNNEL_STARTING_DEPTH by each
	/// ResetGame and grows only in DetonateExplosive.
	/// </summary>
	public float				mTunnelDepth					= 0;
	/// <summary>
	/// Deepest depth already asked of GetNextArtifacts, so each depth range is requested once. It
	/// only rises and is reset in Start, not in ResetGame.
	/// </summary>
	private float				mArtifactDepthDrawn				= 0f;
	/// <summary>
	/// Depth where the current bomb was dropped; drawTunnel resets it to 0 whenever it runs with no
	/// bomb placed.
	/// </summary>
	private float				mExplosiveDepth					= 0;
	/// <summary>
	/// Tunnel depth captured at each reset and at each downward turnaround, so the minimap scale
	/// stays fixed for the whole descent.
	/// </summary>
	private float 				mTunnelDepthBeforeExplosion 	= 0f;
	private bool				mExplosivePlaced				= false;
	/// <summary>
	/// OnElevatorStop reads this at the top turnaround to pick the next bomb size. It holds the
	/// speed at the most recent brake onset, which can date from the descent if the brakes were not
	/// touched on the way up.
	/// </summary>
	public float 				mElevSpeedWhenStartBrake		= 0f; 		// to remember speed when brake is applied
	/// <summary>
	/// Ensures the max-height check runs only once per top burst, at the first frame the torso
	/// starts falling.
	/// </summary>
	private bool 				mHasPeakedAfterExplodingOutTop	= false;
	/// <summary>
	/// Holds the enum default Crash_Bottom until the first FailGame; only Crash_Top switches on
	/// peak-height tracking in Update.
	/// </summary>
	private DeathType 			mCurrentDeathType;



	// -- tutorial state
	public bool 		Z_TUTORIALS_runtime_____________________;
	/// <summary>
	/// Consumed by the first tap in CheckForTapUpdate: if true, that tap starts the tutorial
	/// instead of a normal run.
	/// </summary>
	public bool 		mTutorialNeedToShow 		= true;
	private static bool mTutorialIsShowing 			= false;
	private static bool mRemedialIsShowing 			= false;
	private static bool mHasPlayedOnce				= false;
	private static TutorialStep mTutorialCurrentStep = null;
	/// <summary>
	/// Number of deaths of one kind before ShowGameOverScreen shows that kind's remedial panel
	/// instead of the end screen.
	/// </summary>
	private int			TIMES_TO_REPEAT_UNTIL_REMEDIATE_BOTTOM	= 3;
	private int			TIMES_TO_REPEAT_UNTIL_REMEDIATE_TOP		= 3;
	private int			TIMES_TO_REPEAT_UNTIL_REMEDIATE_FUSE	= 5;
	/// <summary>
	/// Counted down by the matching death handler. The bottom and top counters are refilled by a
	/// successful stop at that end, and every counter is refilled when its remedial is shown.
	/// </summary>
	private int			mTimesUntilRemediateBottom;
	private int			mTimesUntilRemediateTop;
	private int			mTimesUntilRemediateFuse;
	private bool		mHasShownTitle;
	/// <summary>
	/// True while the full-screen tap mode is active. It lets the artifact button work and stops
	/// ResetGame from starting the camera tween that calls StartGame.
	/// </summary>
	private bool		mInButtonMode;
	private bool		mShowStopAtTopHelp;



	// -- status saved between plays
	public static string 			mStatDataArtifactsUnlocked;
	public static List<int> 		mStatArtifactsUnlocked;
	public static int				mStatMaxTunnelDepth				= 0;
	/// <summary>
	/// Read from PlayerPrefs as a float depth in world units; checkElevatorPosition compares the
	/// elevator depth against it when not collecting by explosion.
	/// </summary>
	public static float				mStatMaxUnlockDepth				= 0f;
	public static int				mStatMinersKilled				= 0;
	public static int				mStatMinersKilledTop			= 0;
	public static int				mStatMinersKilledBottom			= 0;
	public static int				mStatMinersKilledFuse			= 0;
	public static int 				mStatBombPickup 				= 0;
	public static int 				mStatBombPickupSmall 			= 0;
	public static int 				mStatBombPickupMed 				= 0;
	public static int 				mStatBombPickupLarge 			= 0;
	public static int 				mStatBombExploded 				= 0;
	public static int 				mStatBombExplodedSmall 			= 0;
	public static int 				mStatBombExplodedMed 			= 0;
	public static int 				mStatBombExplodedLarge 			= 0;
	/// <summary>
	/// Real-time stamps taken in StartGame and FailGame; their difference becomes the rounded
	/// SecondsInGame analytics value.
	/// </summary>
	private float					mStatTimeStartGame;
	private float					mStatTimeEndGame;

	// -- status saved during each play
	public static int 				mStatBombPickupSmallGame 		= 0;
	public static int 				mStatBombPickupMedGame 			= 0;
	public static int 				mStatBombPickupLargeGame 		= 0;
	/// <summary>
	/// Zeroed by every ResetGame; Update raises it to the peak height in readout units after a top
	/// burst, then saves and submits it.
	/// </summary>
	public static int 				mStatMaxHeight 					= 0;



	// -- layout --
	static readonly float 			ELEVATOR_TOP_LIMIT				= -3.5f;

	/// <summary>
	/// Always one of the BOOM_POWER_ constants. The bomb size is recognised elsewhere by exact
	/// equality with them, so any other value is treated as a small bomb.
	/// </summary>
	public float					mBoomPowerCurrent				= 8f;
	/// <summary>
	/// About 33.3 world units, which reads as about 100 on the depth label.
	/// </summary>
	static readonly float			TUNNEL_STARTING_DEPTH			= 100f / DEPTH_TO_READOUT_RATIO;
	/// <summary>
	/// Height of one mask tile; a 33.3-unit tunnel needs ceil(66.7) = 67 mask tiles.
	/// </summary>
	static readonly float			TUNNEL_MASK_DEPTH				= 0.5f;
	/// <summary>
	/// Spacing of the ground and tunnel art tiles, placed at y = 0, -12.7, -25.4 and so on.
	/// </summary>
	static readonly float 			DEPTH_OF_SINGLE_GROUND_TILE 	= 12.7f;
	static readonly float 			DEPTH_OF_SINGLE_SKY_TILE 		= 6.3f;
	static readonly float 			DEPTH_TO_START_ADDING_TILES 	= 0f;
	/// <summary>
	/// World y where the first sky tile goes; updateCamera adds sky tiles upward from here in steps
	/// of DEPTH_OF_SINGLE_SKY_TILE.
	/// </summary>
	static readonly float 			DEPTH_TO_START_ADDING_SKY_TILES 	= 88.3f ;
	/// <summary>
	/// Extra depth below the tunnel bottom that keeps ground tiles and artifacts present, so the
	/// area under the bottom is never empty.
	/// </summary>
	static readonly float 			DEPTH_BEYOND_BOTTOM_TO_DRAW 	= 14f;
	/// <summary>
	/// A downward stop must be deeper than this for OnElevatorStop to drop a bomb; shallower stops
	/// leave the direction unchanged.
	/// </summary>
	static readonly float 			DEPTH_BEFORE_CAN_PLACE_BOMB		= 2f;
	/// <summary>
	/// Only when true does updateCamera add the speed-based lead from the CAMERA_LEAD_ constants to
	/// an intact elevator.
	/// </summary>
	static readonly bool 			CAMERA_MOVE_WITH_ELEVATOR 		= false;
	static readonly float			CAMERA_LEAD_DISTANCE_UP			= 3.5f;
	static readonly float			CAMERA_LEAD_DISTANCE_DOWN		= -2f;
	static readonly float			CAMERA_LEAD_MIN_SPEED_DOWN		= -1f;
	static readonly float			CAMERA_LEAD_MAX_SPEED_DOWN		= -15f;
	static readonly float			CAMERA_LEAD_MIN_SPEED_UP		= 3f;
	static readonly float			CAMERA_LEAD_MAX_SPEED_UP		= 35f;
	/// <summary>
	/// Share of the remaining gap the camera closes per update while it follows broken elevator
	/// parts.
	/// </summary>
	static readonly float			CAMERA_FOLLOW_EASE				= 0.2f;
	/// <summary>
	/// An upward stop shallower than this turns the elevator back down and hands out the next bomb.
	/// </summary>
	static readonly float			DEPTH_NEEDED_BEFORE_GOING_DOWN	= 1f;

	/// <summary>
	/// Local positions the camera is tweened to: the launch and logo views, and the start view at
	/// the shed.
	/// </summary>
	static readonly Vector3 		POS_CAMERA_LAUNCH				= new Vector3(0f, 29f, -10f);
	static readonly Vector3 		POS_CAMERA_LOGO					= new Vector3(0f, 29f, -10f);
	static readonly Vector3 		POS_CAMERA_START				= new Vector3(0f, 0f, -10f);
	/// <summary>
	/// ON/OFF pairs of UI local positions. iTween slides each element between its pair, and Awake
	/// puts every element at its OFF position.
	/// </summary>
	static readonly Vector3 		POS_ARTIFACT_COLLECTION_ON		= new Vector3(0f, 0f, 0f);
	static readonly Vector3 		POS_ARTIFACT_COLLECTION_OFF		= new Vector3(-1300f, 0f, 0f);
	static readonly Vector3 		POS_ARTIFACT_BUTTON_ON			= new Vector3(115f, -100f, 0f);
	static readonly Vector3 		POS_ARTIFACT_BUTTON_OFF			= new Vector3(-220f, -100f, 0f);
	static readonly Vector3 		POS_AUDIO_BUTTON_ON				= new Vector3(-100f, -100f, 0f);
	static readonly Vector3 		POS_AUDIO_BUTTON_OFF			= new Vector3(315f, -100f, 0f);
	static readonly Vector3 		POS_LABEL_DEPTH_ON				= new Vector3(-10f, -10f, 0f);
	static readonly Vector3 		POS_LABEL_DEPTH_OFF				= new Vector3(500f, -10f, 0f);
	static readonly Vector3 		POS_LABEL_BEST_ON				= new Vector3(-10f, -70f, 0f);
	static readonly Vector3 		POS_LABEL_BEST_OFF				= new Vector3(500f, -70f, 0f);
	static readonly Vector3 		POS_BUTTON_BRAKE_ON				= new Vector3(-16f, 15f, 0f);
	static readonly Vector3 		POS_BUTTON_BRAKE_OFF			= new Vector3(420f, 15f, 0f);

	/// <summary>
	/// Camera tween lengths: the first run flies to the shed in 2 s and later runs in 0.5 s,
	/// selected by mHasPlayedOnce.
	/// </summary>
	static readonly float 			DURATION_TRANSITION_TO_LOGO 	= 2f;
	static readonly float 			DURATION_FIRST_TRANSITION_TO_SHED 	= 2f;
	static readonly float 			DURATION_NEXT_TRANSITION_TO_SHED 	= 0.5f;
	static readonly float 			DURATION_TAP_PROMPT 			= 2f;
	static readonly float 			DURATION_BEFORE_SHOW_END_GAME 	= 1.5f;
	static readonly float 			DURATION_BEFORE_EXPLOSION 		= 0.5f;
	/// <summary>
	/// The fuse multiplier blends from 1.1 at depth 0 to 0.95 at DURATION_FUSE_DEPTH_FOR_LONG_GAME
	/// (100 units) and stays there beyond it; see setTimerDownVisible.
	/// </summary>
	static readonly float 			DURATION_FUSE_RATIO_BEGINNING 	= 1.1f;
	static readonly float 			DURATION_FUSE_RATIO_LONG_GAME 	= 0.95f;
	static readonly float 			DURATION_FUSE_DEPTH_FOR_LONG_GAME = 300f / DEPTH_TO_READOUT_RATIO;

	/// <summary>
	/// The artifact check at detonation covers 3 world units above and 3 below the bomb depth.
	/// </summary>
	static float 					COLLECT_ARTIFACT_ABOVE_BOOM_DIST = 9f / DEPTH_TO_READOUT_RATIO;
	static float 					COLLECT_ARTIFACT_BELOW_BOOM_DIST = 9f / DEPTH_TO_READOUT_RATIO;

	/// <summary>
	/// Positive speeds are upward; the terminal velocities bound the elevator speed through the
	/// damping in updateElevatorSpeed.
	/// </summary>
	static readonly float 			ELEV_TERM_VEL_UP				= 70f; 		// m/s --- not sure this is realistic, but is fun to watch!! faster propels you higher ....
	static readonly float 			ELEV_TERM_VEL_DOWN				= -70f;		// m/s --- same as above
	static readonly float 			ELEV_DAMP_VEL					= 10f; 		// m/s/s -- gets slower by this much every second when over the term. vel.
	static readonly float 			ELEV_ACCEL_UP					= 5f; 		// m/s/s
	static readonly float 			ELEV_ACCEL_DOWN					= -5f; 	// m/s/s
	/// <summary>
	/// The launch speed at detonation is 0.4 per unit of tunnel depth, e.g. 13.3 for a 33.3-unit
	/// tunnel; it reaches the 100 cap at 250 units.
	/// </summary>
	static readonly float 			BOOM_FORCE_UP_PER_DEPTH			= 0.4f; 		// to reward going deeper
	static readonly float 			BOOM_FORCE_UP_MAX				= 100f; 		// in case of an extrely ridiculous depth ...
	/// <summary>
	/// Flat brake accelerations used when OPTION_VARIABLE_BRAKE_SPEED is off; the sign always
	/// opposes the current direction of travel.
	/// </summary>
	static readonly float 			ELEV_BREAK_POWER_UP_CONST		= -30f; 	// m/s/s added by slowing in elev going UP (simple)
	static readonly float 			ELEV_BREAK_POWER_DOWN_CONST		= 20f;	// m/s/s added by slowing in elev going DOWN (simple)
	/// <summary>
	/// Speed-scaled brake terms: past the threshold, the _EXTRA value is added in proportion to how
	/// far the speed is beyond it, measured against BOOM_FORCE_UP_MAX.
	/// </summary>
	static readonly float 			ELEV_BREAK_POWER_UP				= -30f; 		// m/s/s added by slowing in elev going UP ... (complex)
	static readonly float 			ELEV_BREAK_POWER_UP_EXTRA		= -40f; 	// m/s/s modifier --- meaning you CAN have more breaking that just those two numbers
	static readonly float 			ELEV_BREAK_POWER_UP_THRESHOLD	= 20f; 		// if UP speed is beyond this, there's a modifier
	static readonly float 			ELEV_BREAK_POWER_DOWN			= 20f;		// m/s/s added by slowing in elev going DOWN
	static readonly float 			ELEV_BREAK_POWER_DOWN_EXTRA		= 0f;		// m/s/s modifier --- meaning you CAN have more breaking that just those two numbers
	static readonly float 			ELEV_BREAK_POWER_DOWN_THRESHOLD	= -20f;		// if DOWN speed is beyond this, there's a modifier

	static readonly float 			ELEV_BRAKE_PARTICLE_RATE_MIN	= 3f;
	static readonly float 			ELEV_BRAKE_PARTCLE_RATE_MAX		= 60f;
	static readonly float 			ELEV_BRAKE_PART_VEL_TOP_MAX		= 10f;
	static readonly float 			ELEV_BRAKE_PART_VEL_TOP_MIN		= 5f;
	static readonly float 			ELEV_BRAKE_PART_VEL_BOT_MAX		= 10f;
	static readonly float 			ELEV_BRAKE_PART_VEL_BOT_MIN		= 0f;


	/// <summary>
	/// With the down efficiency at 1, the depth gained by the tunnel equals the blast length left
	/// after the air loss has been cancelled out.
	/// </summary>
	static readonly float 			BOOM_EFFICIENCY_DOWN			= 1f;	// 1 == 1 meter per meter of boom ... so on uptake, if it hits the ground it'll be 1 meter up ...
	static readonly float 			BOOM_EFFICIENCY_AIR				= 0.8f; 	// not sure i need this ...
	/// <summary>
	/// Bomb reach in world units: small 6.67, medium 13.3, big 33.3, i.e. 20, 40 and 100 on the
	/// readout.
	/// </summary>
	static readonly float 			BOOM_POWER_SMALL				= 20f / DEPTH_TO_READOUT_RATIO;
	static readonly float 			BOOM_POWER_MED					= 40f / DEPTH_TO_READOUT_RATIO;
	static readonly float 			BOOM_POWER_BIG					= 100f / DEPTH_TO_READOUT_RATIO;
	static readonly float 			BOOM_POWER_CHEAT				= 1000f / DEPTH_TO_READOUT_RATIO;
	/// <summary>
	/// Speed at brake onset needed for a larger bomb: above 22 gives medium, above 45 gives big,
	/// otherwise small.
	/// </summary>
	static readonly float 			SPEED_FOR_BOOM_MED				= 22f;
	static readonly float 			SPEED_FOR_BOOM_BIG				= 45f;
	/// <summary>
	/// Hitting the bottom faster than 8 down crashes, and crossing the top limit faster than 8 up
	/// busts through; slower contacts just clamp.
	/// </summary>
	static readonly float 			SPEED_DOWN_FOR_CRASH			= -8f; 	// when will crash at bottom ... simple rules here
	static readonly float 			SPEED_UP_FOR_CRASH				= 8f; 	// when will break tunnel at top ...


	/// <summary>
	/// Used only as analytics labels: Small, Large and Mega map to the small, medium and big bomb
	/// powers.
	/// </summary>
	public enum BombSize{
		Small_Bomb,
		Large_Bomb,
		Mega_Bomb
	}

	/// <summary>
	/// Reported to analytics in FailGame; Crash_Top also switches on the peak-height tracking in
	/// Update.
	/// </summary>
	public enum DeathType{
		Crash_Bottom,
		Crash_Top,
		Fuse_Exploded
	}
	
	/// <summary>
	/// UP pairs with positive speed and DOWN with negative speed in the clamps of
	/// updateElevatorSpeed.
	/// </summary>
	public enum Direction{
		UP,
		DOWN
	}

	
	/// <summary>
	/// Runs before Start. It sets the frame rate and Instance, handles the PlayerPrefs version
	/// wipe, and parks every slide-in UI element off screen so later tweens can bring them in.
	/// </summary>
	void Awake(){ devTrace("Gameplay.Awake()");

		Application.targetFrameRate = FRAMES_PER_SECOND_TARGET;
		Instance = this;
		// Seeds the real-time clock that Update uses when the time scale is not 1.
		mTimeLastRealTime = Time.realtimeSinceStartup;

		// An empty stored version means no preferences exist yet, so Awake turns on the reset flag
		// and the DeleteAll below runs.
		string _versionCurrent = PlayerPrefs.GetString(KEY_FOR_VERSION_NUMBER, string.Empty);
		if (_versionCurrent == VERSION_FOR_PLAYER_PREFS){
		}else if (_versionCurrent == string.Empty){ // there are NO preferences
			OPTION_RESET_STORED_DATA = true;
		}
		if (OPTION_RESET_STORED_DATA){
			PlayerPrefs.DeleteAll();
		}
		PlayerPrefs.SetString(KEY_FOR_VERSION_NUMBER, VERSION_FOR_PLAYER_PREFS);

		// set the appearance of the sound button
		if (SoundController.IsMuteSfx){
			mButtonMute.GetComponent<UITexture>().mainTexture = mArtSoundIsOff;
		}else{
			mButtonMute.GetComponent<UITexture>().mainTexture = mArtSoundIsOn;
		}

		// Every slide-in control starts at its OFF position; enableFullButtonTap and
		// enableGamePlayButtons tween them in later.
		mArtBrakeButton.transform.localPosition = POS_BUTTON_BRAKE_OFF;
		mArtArtifactCollection.transform.localPosition = POS_ARTIFACT_COLLECTION_OFF;
		mArtifactCollectionIsVisible = false;
		mButtonMute.transform.localPosition	= POS_AUDIO_BUTTON_OFF;
		mButtonArtifactOpen.transform.localPosition = POS_ARTIFACT_BUTTON_OFF;
		mButtonArtifactClose.transform.localPosition= POS_ARTIFACT_BUTTON_OFF;
		mLabelDepth.transform.localPosition		= POS_LABEL_DEPTH_OFF;
		mLabelDepthBest.transform.localPosition	= POS_LABEL_BEST_OFF;
	}
		
	/// <summary>
	/// Builds the shack part list, the empty tile lists and the loaded stats, arms the tap prompt,
	/// and ends with ResetGame(false), which readies the scene without starting a run.
	/// </summary>
	void Start(){ devTrace("Gameplay.Start()");

		// Opens the analytics session and records the saved mute state as an event.
		AnalyticsManager.StartSession();
		if (SoundController.IsMuteSfx){
			AnalyticsManager.TrackEvent(AnalyticsManager.EventID.Mute_Sounds);
		}else{
			AnalyticsManager.TrackEvent(AnalyticsManager.EventID.Unmute_Sounds);
		}

		mLabelVersion.text = VERSION;

		// --- set up the shack art --- the behavior of the shack depends on the hierarchy of art objects
		mShackParts = new List<GameObject>();
		mShackPartsLoc = new List<Vector3>();
		// Collects children and grandchildren of the shack that have a Rigidbody2D (only those two
		// levels) with their local positions, so a top burst can release them and ResetGame can
		// put them back.
		if (mArtShack){
			for (int i=0; i<mArtShack.transform.childCount; i++){
				GameObject _go = mArtShack.transform.GetChild(i).gameObject;
				if (_go.GetComponent<Rigidbody2D>() != null){
					mShackParts.Add(_go);
					mShackPartsLoc.Add(_go.transform.localPosition);
				}
				if (_go.transform.childCount > 0){
					for (int j=0; j<_go.transform.childCount; j++){
						GameObject _go2 = _go.transform.GetChild(j).gameObject;
						if (_go2.GetComponent<Rigidbody2D>() != null){
							mShackParts.Add(_go2);
							mShackPartsLoc.Add(_go2.transform.localPosition);
						}
					}
				}
			}
		}

		// --- clear up previous draw of tunnel
		mSkyTiles		= new List<GameObject>();
		mGroundTiles	= new List<GameObject>();
		mTunnelTiles	= new List<GameObject>();
		mArtifactObjects = new List<GameObject>();
		mTunnelMaskTiles = new List<TunnelMask>();
		// Reset only here, so across restarts GetNextArtifacts is asked only for depths deeper
		// than any drawn before.
		mArtifactDepthDrawn = 0f;

		bool _isSetUp = false;
		// drawTunnel indexes the GroundAndArtifactManager tile definitions directly; when there
		// are none this only logs an error and continues.
		if (GroundAndArtifactManager.Instance.mGroundTiles != null && GroundAndArtifactManager.Instance.mGroundTiles.Length > 0){
			_isSetUp = true;
		}
		if (!_isSetUp){
			Debug.LogError("The ground tiles need to be defined in the GroundManager");
		}



		// ==> read any previous stats
		mStatMaxTunnelDepth = PlayerPrefs.GetInt(KEY_FOR_MAX_TUNNEL_DEPTH, 0);
		mStatMaxUnlockDepth = PlayerPrefs.GetFloat(KEY_FOR_MAX_UNLOCKED_DEPTH, 0f);

		mTutorialIsShowing = false;
		// Any stored value other than 1 means the tutorial has not been seen.
		mTutorialNeedToShow = PlayerPrefs.GetInt(KEY_FOR_SEEN_TUTORIAL, 0) != 1;	// it's false if it HAS been seen
		mTutorialNeedToShow = mTutorialNeedToShow && OPTION_SHOW_TUTORIAL;	// both have to be true, or it's not shown


		// Counters start full, so for example three bottom crashes in a row are needed before the
		// brake-down reminder appears.
		mTimesUntilRemediateBottom = TIMES_TO_REPEAT_UNTIL_REMEDIATE_BOTTOM;
		mTimesUntilRemediateTop = TIMES_TO_REPEAT_UNTIL_REMEDIATE_TOP;
		mTimesUntilRemediateFuse = TIMES_TO_REPEAT_UNTIL_REMEDIATE_FUSE;
		mRemedialIsShowing = false;

		// the fuse remedial comes sooner while it has been seen less often
		if (PlayerPrefs.GetInt(KEY_FOR_SEEN_FUSE_REMEDIAL, 0) == 1){
			// Stored 0 (never shown) sets the counter to 1, so the first fuse death shows the fuse
			// remedial; stored 1 sets 3; stored 2 keeps the full 5.
			mTimesUntilRemediateFuse = 3;
		}else if (PlayerPrefs.GetInt(KEY_FOR_SEEN_FUSE_REMEDIAL, 0) == 0){
			mTimesUntilRemediateFuse = 1;
		}

		// Lifetime counters; each handler increments its counter and writes it back at once.
		mStatMinersKilled = PlayerPrefs.GetInt(KEY_FOR_MINERS_KILLED, 0);
		mStatMinersKilledTop = PlayerPrefs.GetInt(KEY_FOR_MINERS_KILLED_TOP, 0);
		mStatMinersKilledBottom = PlayerPrefs.GetInt(KEY_FOR_MINERS_KILLED_BOTTOM, 0);
		mStatMinersKilledFuse = PlayerPrefs.GetInt(KEY_FOR_MINERS_KILLED_FUSE, 0);
		mStatBombPickup = PlayerPrefs.GetInt(KEY_FOR_BOMB_PICKUP, 0);
		mStatBombPickupSmall = PlayerPrefs.GetInt(KEY_FOR_BOMB_PICKUP_SMALL, 0);
		mStatBombPickupMed = PlayerPrefs.GetInt(KEY_FOR_BOMB_PICKUP_MED, 0);
		mStatBombPickupLarge = PlayerPrefs.GetInt(KEY_FOR_BOMB_PICKUP_LARGE, 0);
		mStatBombExploded = PlayerPrefs.GetInt(KEY_FOR_BOMB_EXPLOSION, 0);
		mStatBombExplodedSmall = PlayerPrefs.GetInt(KEY_FOR_BOMB_EXPLOSION_SMALL, 0);
		mStatBombExplodedMed = PlayerPrefs.GetInt(KEY_FOR_BOMB_EXPLOSION_MED, 0);
		mStatBombExplodedLarge = PlayerPrefs.GetInt(KEY_FOR_BOMB_EXPLOSION_LARGE, 0);

		// --- decode artifacts
		mStatDataArtifactsUnlocked = PlayerPrefs.GetString(KEY_FOR_UNLOCKED_ARTIFACTS,string.Empty);
		// Splits the stored list on commas and skips empty pieces, so "" gives an empty list and
		// "3,7," gives [3, 7]; a piece that is not a number makes int.Parse throw.
		string[] _aryUnlocked = mStatDataArtifactsUnlocked.Split(new char[]{','});
		mStatArtifactsUnlocked = new List<int>();
		for (int i=0; i<_aryUnlocked.Length; i++){
			if (!string.IsNullOrEmpty(_aryUnlocked[i])){
				mStatArtifactsUnlocked.Add(int.Parse(_aryUnlocked[i]));
			}
		}
		// Runs after mStatArtifactsUnlocked is filled, since the manager reads the unlocked state
		// from it.
		GroundAndArtifactManager.Instance.DeterminePriorPlayUnlockedArtifacts();


		// ==> set up timers
		mTimeUntilShowTitle = -1;
		// -1 marks each timer as inactive; Update counts down only positive values.
		mTimeUntilBoom = -1;
		mTimeUntilShowGameOver = -1;
		mTimeUntilPromptToTouch = -1;
		mTimeUntilNextTutorialStep = -1;
		mArtHandAnimation.SetActive(false);

		// ==> position tunnel view
		if (SKIP_INTRO){
			// Both branches arm the tap prompt for DURATION_TAP_PROMPT; they differ only in where
			// the camera starts.
			mCameraGameplay.transform.localPosition = POS_CAMERA_START;
			mTimeUntilPromptToTouch = DURATION_TAP_PROMPT;
		}else{
			mCameraGameplay.transform.localPosition = POS_CAMERA_LAUNCH;
			mTimeUntilPromptToTouch = DURATION_TAP_PROMPT;
		}
		// Button mode is set before ResetGame so that ResetGame does not tween the camera into
		// StartGame; the run waits for a tap.
		mInButtonMode = true;
		enableFullButtonTap(true);
		mArtTapAnimation.SetActive(false);

		// ==> react to first press for init game state
		ResetGame(false);
	}

	/// <summary>
	/// Restores the elevator, shack, tunnel, bomb and UI to the pre-run state. With
	/// _startAtEndOfReset it also hides the tap UI, and whenever mInButtonMode is false it tweens
	/// the camera to the shed and StartGame runs on arrival.
	/// </summary>
	void ResetGame(bool _startAtEndOfReset){

		mStatMaxHeight = 0;
		mHasPeakedAfterExplodingOutTop = false;
		mTimeUntilShowGameOver = -1;
		// Places the best-depth marker at the readout divided by the ratio, e.g. a best of 150
		// puts it at y = -50; with no best yet the marker and label are hidden.
		if (mStatMaxTunnelDepth > 0){
			mArtMaxDepth.SetActive(true);
			Vector3 _pos = mArtMaxDepth.transform.localPosition;
			_pos.y = -mStatMaxTunnelDepth / DEPTH_TO_READOUT_RATIO;
			mArtMaxDepth.transform.localPosition = _pos;
			mLabelDepthBest.text = "BEST " + mStatMaxTunnelDepth.ToString();
		}else{
			mArtMaxDepth.SetActive(false);
			mLabelDepthBest.text = string.Empty;
		}

		// --- reset boom power
		mBoomPowerCurrent = BOOM_POWER_SMALL;
		// The cheat power overrides the small bomb each reset.
		if (OPTION_DIG_MASSIVE_HOLES){
			mBoomPowerCurrent = BOOM_POWER_CHEAT;
		}

		// --- reset display of boom size to lowest
		mArtTimerGoingDown.SetBoomSize(TimerDisplay.BoomSize.SMALL);
		// The fuse display and the placed-bomb art both go back to the small look to match
		// BOOM_POWER_SMALL.
		mArtExplosive.GetComponent<ExplosivePlacedInTunnel>().SetBoomSize(TimerDisplay.BoomSize.SMALL);

		// --- AFTER the reset, we give free small explosive
		mStatBombPickup++;
		// Each reset hands out a free small bomb and counts it as a pickup in both the lifetime
		// and per-run stats.
		mStatBombPickupSmall++;
		mStatBombPickupSmallGame++;
		PlayerPrefs.SetInt(KEY_FOR_BOMB_PICKUP, mStatBombPickup);
		PlayerPrefs.SetInt(KEY_FOR_BOMB_PICKUP_SMALL, mStatBombPickupSmall);
		// The bomb art stays hidden until DropExplosive positions and shows it.
		mArtExplosive.SetActive(false);


		// --- elevator down to begining
		mElevIsStopped = true;
		// Clears every elevator motion flag so the first Update of the next run starts from rest,
		// heading down.
		mElevIsInPlay = false;
		mElevIsBrakingDown = false;
		mElevIsBrakingUp = false;
		mElevSpeedWhenStartBrake = 0f;
		mElevDirection = Direction.DOWN;
		mElevAccelCurrent = 0f;
		mElevSpeedCurrent = 0f;
		mElevDepthCurrent = 0f;
		mTerminalVelocityActive = true;
		// The art resets first; the elevator is then tweened to x 0, y 0 and its rotation to zero
		// over 0.5 s.
		mArtElevator.ResetElevatorToStartOfGame();
		Vector3 _lookAt = mArtElevator.transform.localPosition;
		_lookAt.y = mElevDepthCurrent;
		_lookAt.x = 0f;
		// Only outside button mode does this tween end in StartGame; the first flight to the shed
		// takes 2 s and later ones 0.5 s.
		if (!mInButtonMode){
			iTween.MoveTo(mCameraGameplay.gameObject, iTween.Hash("position", POS_CAMERA_START, "isLocal", true, "time", mHasPlayedOnce ? DURATION_NEXT_TRANSITION_TO_SHED : DURATION_FIRST_TRANSITION_TO_SHED, "easetype", iTween.EaseType.easeInOutQuad, "oncompletetarget", this.gameObject, "oncomplete", "StartGame"));
		}
		iTween.MoveTo(mArtElevator.gameObject, iTween.Hash("position", _lookAt, "isLocal", true, "time", 0.5f));
		iTween.RotateTo(mArtElevator.gameObject, iTween.Hash("rotation", new Vector3(0f, 0f, 0f), "time", 0.5f));

		// Removes the end screen and the ad banner, which ShowGameOverScreen brings up.
		UIManager.Instance.HideEndGameScreen();
		AdManagerForAdmob.HideBanner();

		// ==> clear art
		mParticleBrakesBot.enableEmission = false;
		// Brake sparks off; the shack backdrop hidden by a top burst is shown again.
		mParticleBrakesTop.enableEmission = false;
		if (mArtShackBackground != null){
			mArtShackBackground.SetActive(true);
		}
		// Parts knocked loose by a top burst become kinematic again so physics stops moving them
		// while they tween back to their stored spots.
		if (mShackParts != null){
			for (int i=0; i<mShackParts.Count; i++){
				mShackParts[i].GetComponent<Rigidbody2D>().isKinematic = true;
				iTween.MoveTo(mShackParts[i], iTween.Hash("position", mShackPartsLoc[i], "isLocal", true, "time", 0.5f));
				iTween.RotateTo(mShackParts[i], iTween.Hash("rotation", new Vector3(0f, 0f, 0f), "time", 0.5f));
			}
		}
		// Brakes come back in case the run ended between a bomb drop and its detonation.
		mBrakeEnabled = true;

		// --- clear out drawn tunnel - and set it deep enough to see a smaller explosion
		mExplosivePlaced = false;
		// Resets the tunnel to the starting depth. Tiles from deeper earlier runs stay in their
		// lists and drawTunnel does not add more, while the mask pass below covers only the first
		// 33.3 units.
		mTunnelDepth = TUNNEL_STARTING_DEPTH;
		mTunnelDepthBeforeExplosion = mTunnelDepth;


		// Clears held or latched brake input so a new run does not begin already braking.
		mBrakeButtonDownPressed = false;
		mBrakeButtonUpPressed = false;

		if (_startAtEndOfReset){
			hideFullButtonTap();
		}

		mArtBrakeButton.GetComponent<SpriteRenderer>().sprite = mArtBrakeButtonOff;

		// With no bomb placed, drawTunnel sets every mask segment inside the tunnel to 0, and the
		// true flag is passed to each tile's setTunnelWidth.
		drawTunnel(true);
		// The visibility flag is set true first because setTimerDownVisible acts only on a change;
		// this forces the hide to run.
		mTimerDownVisible = true;
		setTimerDownVisible(false);

		// Keeps the in-play update idle until StartGame, even if mElevIsInPlay were true.
		mIsPaused = true;

		SoundController.playSoundID(SoundMap.SoundID.NoMusic);
		// All three remedial panels are hidden; ShowGameOverScreen turns on at most one of them.
		TutorialManager.Instance.mRememberBrakeDown.ArtBackground.SetActive(false);
		TutorialManager.Instance.mRememberBrakeUp.ArtBackground.SetActive(false);
		TutorialManager.Instance.mRememberFuse.ArtBackground.SetActive(false);
	}

	/// <summary>
	/// Reached from the ResetGame camera tween's oncomplete or from StartTutorial. It starts the
	/// analytics timer, resets per-run counts, shows the game buttons and starts the first fuse.
	/// </summary>
	void StartGame(){

		AnalyticsManager.TrackTimedEventStart(AnalyticsManager.TimedEventID.PlayGame);
		// Paired with mStatTimeEndGame in FailGame for the rounded play time.
		mStatTimeStartGame = Time.realtimeSinceStartup;
		mStatBombPickupSmallGame = 0;
		mStatBombPickupMedGame = 0;
		mStatBombPickupLargeGame = 0;

		// Turns on camera following in updateCamera and makes later taps eligible for an ad.
		mHasPlayedOnce = true;
		mInButtonMode = false;
		enableGamePlayButtons();

		mElevIsInPlay = true;
		mIsPaused = false;

		// Shows the fuse and computes its length from the current tunnel depth, about 6.06 s for
		// the starting 33.3 units.
		setTimerDownVisible(true);
	}


	/// <summary>
	/// Ends the run for any death type: it reports rounded analytics, stops in-play updates, saves
	/// the best depth, submits stats externally and schedules the game-over screen.
	/// </summary>
	void FailGame(DeathType _deathType){

		mCurrentDeathType = _deathType;

		mStatTimeEndGame = Time.realtimeSinceStartup;
		Dictionary<string, string> _dicParam = new Dictionary<string, string>();
		int _rounded;
		// Values are rounded before reporting, e.g. 37 s gives RoundToInt(2.47) * 15 = 30, and a
		// readout of 123 gives RoundToInt(2.46) * 50 = 100.
		_rounded = Mathf.RoundToInt((mStatTimeEndGame - mStatTimeStartGame) / 15f) * 15;
		_dicParam.Add("SecondsInGame",_rounded.ToString());
		_dicParam.Add("DeathType",_deathType.ToString());
		_rounded = Mathf.RoundToInt(mTunnelDepthReadout / 50f) * 50;
		_dicParam.Add("TunnelDepth",_rounded.ToString());
		_rounded = Mathf.RoundToInt(mStatMaxTunnelDepth / 50f) * 50;
		_dicParam.Add("MaxDepth",_rounded.ToString());
		_rounded = Mathf.RoundToInt(mStatMinersKilled / 10f) * 10;
		_dicParam.Add("TimesReplayed",_rounded.ToString());
		AnalyticsManager.TrackTimedEventStop(AnalyticsManager.TimedEventID.PlayGame, _dicParam);

		// Clearing mElevIsInPlay stops updateTimer and the crash checks, so this handler cannot
		// fire again for the same run.
		mElevIsInPlay = false;
		mTimeUntilShowGameOver = DURATION_BEFORE_SHOW_END_GAME;
		// The best depth is kept in readout units, the same units the BEST label and the max-depth
		// marker use.
		mStatMaxTunnelDepth = Mathf.Max(mTunnelDepthReadout, mStatMaxTunnelDepth);



		// --- submit stats to kongregate
		Application.ExternalCall("kongregate.stats.submit", "MaxDepth", mStatMaxTunnelDepth);
		// Sends stats to the hosting web page through Application.ExternalCall with the function
		// name given as a string.
		Application.ExternalCall("kongregate.stats.submit", "MinersRetired", mStatMinersKilled);
		Application.ExternalCall("kongregate.stats.submit", "CumulativeDepthDug", mTunnelDepthReadout);
		Application.ExternalCall("kongregate.stats.submit", "MegaBombsCollected", mStatBombPickupLargeGame);
		// Only the best depth is saved here; the death counters are saved by the handler that
		// called FailGame.
		PlayerPrefs.SetInt(KEY_FOR_MAX_TUNNEL_DEPTH, mStatMaxTunnelDepth);
		setTimerDownVisible(false);
		SoundController.playSoundID(SoundMap.SoundID.MusicLost);


	}

	/// <summary>
	/// Called once the game-over delay ends, and again when a remedial is dismissed. The bottom
	/// remedial takes priority, then fuse, then top; the counter whose remedial is shown is
	/// refilled, so the next call falls through to the next one or to the end screen.
	/// </summary>
	void ShowGameOverScreen(){

		mInButtonMode = true;

		if (mTimesUntilRemediateBottom <= 0){
			TutorialManager.Instance.mRememberBrakeDown.ArtBackground.SetActive(true);
			TutorialManager.Instance.mRememberBrakeUp.ArtBackground.SetActive(false);
			TutorialManager.Instance.mRememberFuse.ArtBackground.SetActive(false);
			mTimesUntilRemediateBottom = TIMES_TO_REPEAT_UNTIL_REMEDIATE_BOTTOM;
			mRemedialIsShowing = true;
		}else if (mTimesUntilRemediateFuse <= 0){
			TutorialManager.Instance.mRememberBrakeDown.ArtBackground.SetActive(false);
			TutorialManager.Instance.mRememberBrakeUp.ArtBackground.SetActive(false);
			TutorialManager.Instance.mRememberFuse.ArtBackground.SetActive(true);
			mTimesUntilRemediateFuse = TIMES_TO_REPEAT_UNTIL_REMEDIATE_FUSE;
			mRemedialIsShowing = true;
			// Moves the stored seen-count from 0 to 1 and then to 2 for any later showing; Start
			// turns that count into how soon the next fuse remedial appears.
			if (PlayerPrefs.GetInt(KEY_FOR_SEEN_FUSE_REMEDIAL, 0) == 0){
				// they have been shown this remedial once
				PlayerPrefs.SetInt(KEY_FOR_SEEN_FUSE_REMEDIAL, 1);
			}else{
				// they have been shown this remedial more than once
				PlayerPrefs.SetInt(KEY_FOR_SEEN_FUSE_REMEDIAL, 2);
			}
		}else if (mTimesUntilRemediateTop <= 0){
			TutorialManager.Instance.mRememberBrakeDown.ArtBackground.SetActive(false);
			TutorialManager.Instance.mRememberBrakeUp.ArtBackground.SetActive(true);
			TutorialManager.Instance.mRememberFuse.ArtBackground.SetActive(false);
			mTimesUntilRemediateTop = TIMES_TO_REPEAT_UNTIL_REMEDIATE_TOP;
			mRemedialIsShowing = true;
		}else{
			// Plain end screen: no remedial, the tap prompt armed and a banner ad shown below.
			UIManager.Instance.ShowEndGameScreen();
			TutorialManager.Instance.mRememberBrakeDown.ArtBackground.SetActive(false);
			TutorialManager.Instance.mRememberBrakeUp.ArtBackground.SetActive(false);
			TutorialManager.Instance.mRememberFuse.ArtBackground.SetActive(false);
			mTimeUntilPromptToTouch = DURATION_TAP_PROMPT;
			mRemedialIsShowing = false;
			
		}
		// Tap mode is always entered; the mute and artifact buttons slide in only when no remedial
		// panel is up.
		enableFullButtonTap(!mRemedialIsShowing);

		if (!mRemedialIsShowing){
			AdManagerForAdmob.ShowBanner();
		}

	}


	/// <summary>
	/// Passed to AdManager.ShowAdIfReady as the callback; it brings back the end screen and tap
	/// mode after the ad.
	/// </summary>
	void OnShowAdComplete(){ 

		devTrace("  Gameplay.OnShowAdComplete()");
		mInButtonMode = true;
		enableFullButtonTap(true);
		mTimeUntilPromptToTouch = DURATION_TAP_PROMPT;
		UIManager.Instance.ShowEndGameScreen();

	}


	/// <summary>
	/// Handles a full-screen tap or the Space key outside play. In order it skips to the title,
	/// starts the tutorial, advances a tap tutorial step, dismisses a remedial, or starts a new
	/// run, possibly after an ad.
	/// </summary>
	void CheckForTapUpdate(){
		// Taps are ignored while an ad covers the screen.
		if (!AdManager.AdIsDisplayed){ 

			SoundController.playSoundID(SoundMap.SoundID.UITap);
			mTimeUntilPromptToTouch	= -1;
			mArtTapAnimation.SetActive(false);

			// check the state so we know what to do
			if (mTimeUntilShowTitle > 0) {
				// skip straight to the title
				mTimeUntilShowTitle = 0.01f;
				// The prompt is re-armed so the tap animation comes back if the player waits.
				mTimeUntilPromptToTouch = DURATION_TAP_PROMPT;

			}else if (mTutorialNeedToShow){ devTrace(" Gameplay.checkForTapUpdate() :: -- need to start tutorial");
				// Clears the need flag so only one tap starts the tutorial, and sets showing so
				// later taps advance steps instead of starting runs.
				mTutorialNeedToShow = false;
				mTutorialIsShowing = true;
				ResetGame(false);
				// ResetGame(false) runs while still in button mode, so only this tween moves the
				// camera, and it calls StartTutorial instead of StartGame.
				iTween.MoveTo(mCameraGameplay.gameObject, iTween.Hash("position", POS_CAMERA_START, "isLocal", true, "time", mHasPlayedOnce ? DURATION_NEXT_TRANSITION_TO_SHED : DURATION_FIRST_TRANSITION_TO_SHED, "easetype", iTween.EaseType.easeInOutQuad, "oncompletetarget", this.gameObject, "oncomplete", "StartTutorial"));
			}else if (mTutorialIsShowing){
				// Only steps that advance on a tap accept it; any other step plays the bad-tap
				// sound.
				if (mTutorialCurrentStep != null && mTutorialCurrentStep.WhatAdvancesToNextStep == TutorialStep.Trigger.Tap){
					ShowNextTutorialStep();
				}else{
					SoundController.playSoundID(SoundMap.SoundID.UITapBad);
				}
			}else if (mRemedialIsShowing){
				// The shown remedial's counter was already refilled, so this call goes on to the
				// next due remedial or to the normal end screen.
				ShowGameOverScreen();
			}else{

				// Button mode is cleared before ResetGame so that its camera tween ends in
				// StartGame.
				mInButtonMode = false;
				// If an ad starts, the restart waits; OnShowAdComplete brings back the end screen
				// and the next tap tries again.
				if (mHasPlayedOnce && AdManager.Instance.ShowAdIfReady(OnShowAdComplete)){
					devTrace("Gameplay.CheckForTapUpdate () :: Showing ad");
					// That's it -- just show the ad and return
				}else{
					// Hides the tap UI and resets; the camera tween in ResetGame starts the run
					// when it reaches the shed.
					hideFullButtonTap();
					ResetGame(true);
				}

			}
		}
	}


	/// <summary>
	/// Runs the in-play simulation when mElevIsInPlay is true, otherwise the post-death, title and
	/// prompt timers, and moves the camera during normal play.
	/// </summary>
	void Update () {

		// Uses unscaled real time whenever the time scale is not 1, so tutorial countdowns still
		// advance when paused at 0; the fuse and bomb timers use Time.deltaTime instead and slow
		// down with the game.
		float deltaTime = Time.deltaTime;
		if (Time.timeScale != 1) {
			deltaTime = (Time.realtimeSinceStartup - mTimeLastRealTime);
		}
		mTimeLastRealTime = Time.realtimeSinceStartup;
			 

		// --- REAL gameplay update
		if (mElevIsInPlay){
			// Order matters: speed is set before checkElevatorPosition, which may zero it at
			// either end, and the zero test below runs after both, so a clamped stop reaches
			// OnElevatorStop in the same frame.
			if (!mIsPaused) {
				updateElevatorSpeed();
				// update basic things that are showing th current state of the elevator
				checkElevatorPosition();
				updateElevatorArt();

				// updateTimer can end the run or detonate the bomb, which changes speed and tunnel
				// depth before the stop test.
				updateTimer();
				UpdateTutorialStatus();


				// The direction clamp and the end-stop clamps write exactly 0, which is what this
				// equality test catches.
				if (mElevSpeedCurrent == 0){
					OnElevatorStop();
				}else{
					mElevIsStopped = false;
				}
			} else if (mTutorialIsShowing){
				// Duration tutorial steps count down here with real time because a paused step
				// sets the time scale to 0.
				if (mTimeUntilNextTutorialStep > 0){
					mTimeUntilNextTutorialStep -= deltaTime;
					if (mTimeUntilNextTutorialStep < 0){
						mTimeUntilNextTutorialStep = 0;
						ShowNextTutorialStep();
					}
				}else if (mTutorialCurrentStep.WhatAdvancesToNextStep == TutorialStep.Trigger.Tap){
				}
			}
		}else{

			// --- track the height reached after bursting out of the top
			if (mCurrentDeathType == DeathType.Crash_Top && !mHasPeakedAfterExplodingOutTop){
				// The first frame the torso's vertical velocity turns negative is taken as its
				// peak.
				if (mArtMinerRagDollTorso.rigidbody2D.velocity.y < 0){
					// World height is turned into readout units, e.g. y = 20 gives 60.
					int _height = Mathf.RoundToInt(mArtMinerRagDollTorso.transform.position.y * DEPTH_TO_READOUT_RATIO);
					mHasPeakedAfterExplodingOutTop = true;
					if (_height > mStatMaxHeight){
						mStatMaxHeight = _height;
						PlayerPrefs.SetInt(KEY_FOR_MAX_HEIGHT, mStatMaxHeight);
						Application.ExternalCall("kongregate.stats.submit", "MaxHeight", mStatMaxHeight);
					}
				}
			}


			// When the title countdown runs out, the camera flies to the logo and the tap prompt
			// waits for the flight plus DURATION_TAP_PROMPT.
			if (mTimeUntilShowTitle > 0){
				mTimeUntilShowTitle -= deltaTime;
				if (mTimeUntilShowTitle < 0){
					mTimeUntilShowTitle = -1f;
					iTween.MoveTo(mCameraGameplay.gameObject, iTween.Hash("position", POS_CAMERA_LOGO, "isLocal", true, "time", DURATION_TRANSITION_TO_LOGO, "easetype", iTween.EaseType.easeInOutQuad));
					mTimeUntilPromptToTouch = DURATION_TRANSITION_TO_LOGO + DURATION_TAP_PROMPT;
				}
			}else if (mTimeUntilShowGameOver > 0){
				// After FailGame this waits DURATION_BEFORE_SHOW_END_GAME (1.5 s) before the
				// game-over or remedial screen.
				mTimeUntilShowGameOver -= deltaTime;
				if (mTimeUntilShowGameOver < 0){
					mTimeUntilShowGameOver = -1;
					ShowGameOverScreen();
				}
			}else{
				// Outside play, Space acts as a tap; during play the same key is read as the brake
				// in updateElevatorSpeed.
				if (Input.GetKeyDown(KeyCode.Space)){
					CheckForTapUpdate();
				}
				// After the prompt delay the tap animation appears; a tap hides it again.
				if (mTimeUntilPromptToTouch > 0){
					mTimeUntilPromptToTouch -= deltaTime;
					if (mTimeUntilPromptToTouch < 0){
						mTimeUntilPromptToTouch	= -1;
						mArtTapAnimation.SetActive(true);
					}
				}
			}
		}

		// --- follow the elevator ... during game play in Update(), otherwise in FixedUpdate()
		if (mElevIsInPlay && !mTutorialIsShowing){
			// During normal play the camera follows in Update, the same frame the elevator state
			// was updated.
			updateCamera();
		}

	}


	/// <summary>
	/// While not in play or during the tutorial, the camera follows in FixedUpdate, on the physics
	/// steps that move the broken elevator parts.
	/// </summary>
	void FixedUpdate(){

		// --- follow the elevator when not in game play
		if (!mElevIsInPlay || mTutorialIsShowing){
			updateCamera();
		}
	}

	
	/// <summary>
	/// Sets the brake AudioSource volume and pitch; muted sound effects force the volume to 0 but
	/// keep the pitch.
	/// </summary>
	void updateBrakeAudio(float _volume, float _pitch){
		if (SoundController.IsMuteSfx){
			_volume = 0f;
		}
		// Uses the component's own AudioSource through the audio shortcut.
		audio.volume = _volume;
		audio.pitch = _pitch;
	}
	/// <summary>
	/// Picks the acceleration from brake state and direction, applies terminal-velocity damping,
	/// adds acceleration times Time.deltaTime to the speed, clamps speed that crosses against the
	/// direction to 0, and passes the result to the elevator art.
	/// </summary>
	void updateElevatorSpeed(){

		// --- get whether or not the elevator is braking
		bool _elevatorIsBraking = false;
		// During the tutorial the current step decides braking, and player input is ignored.
		if (mTutorialIsShowing){
			if (mTutorialCurrentStep != null){
				if (mTutorialCurrentStep.BrakeApplied){
					_elevatorIsBraking = true;
				}
			}
		}else{
			if (mBrakeEnabled){
				// Either on-screen brake button or the Space key brakes, but only while
				// mBrakeEnabled is true, i.e. not between a bomb drop and its detonation.
				_elevatorIsBraking = mBrakeButtonUpPressed || mBrakeButtonDownPressed || Input.GetKey(KeyCode.Space);
			}
		}


		if (_elevatorIsBraking){
			// Braking sound grows with the rigidbody's vertical speed, e.g. 25 gives volume 0.5
			// and pitch 1.0.
			updateBrakeAudio(Mathf.Abs(mArtElevator.rigidbody2D.velocity.y) / 50f, Mathf.Abs(mArtElevator.rigidbody2D.velocity.y) / 25f);
			// apply the brakes if they havn't been appied
			if (mElevIsBrakingDown == false && mElevIsBrakingUp == false){
				// Runs only on the frame braking begins. The speed recorded here later picks the
				// bomb size at the top.
				mElevSpeedWhenStartBrake = mElevSpeedCurrent;
				SoundController.playSoundID(SoundMap.SoundID.BrakeStart);
				if (OPTION_SHOW_BRAKE_STATE){
					mArtBrakeButton.GetComponent<SpriteRenderer>().sprite = mArtBrakeButtonOn;
				}
			}
			// Both flags are set regardless of direction; they only mean the brake is on.
			mElevIsBrakingDown = true;
			mElevIsBrakingUp = true;
			// Going up, the brake acceleration is negative.
			if (mElevDirection == Direction.UP){
				// slowing down the up movement...
				if (OPTION_VARIABLE_BRAKE_SPEED && mElevSpeedCurrent > ELEV_BREAK_POWER_UP_THRESHOLD){
					// The percentage works out to (speed - 20) / 120: at speed 50 it is 0.25, so
					// the acceleration is -30 + 0.25 * -40 = -40.
					float _percentToMax = -(mElevSpeedCurrent - ELEV_BREAK_POWER_UP_THRESHOLD) / (-BOOM_FORCE_UP_MAX - ELEV_BREAK_POWER_UP_THRESHOLD);
					mElevAccelCurrent = ELEV_BREAK_POWER_UP + (_percentToMax * ELEV_BREAK_POWER_UP_EXTRA);
				}else if (OPTION_VARIABLE_BRAKE_SPEED){
					mElevAccelCurrent = ELEV_BREAK_POWER_UP;
				}else{
					mElevAccelCurrent = ELEV_BREAK_POWER_UP_CONST;
				}
			}else{
				// slowing down the down movement...
				if (OPTION_VARIABLE_BRAKE_SPEED && mElevSpeedCurrent < ELEV_BREAK_POWER_DOWN_THRESHOLD){
					// The percentage works out to -(speed + 20) / 120: at -50 it is 0.25. With
					// ELEV_BREAK_POWER_DOWN_EXTRA at 0 the result stays 20.
					float _percentToMax = -(mElevSpeedCurrent - ELEV_BREAK_POWER_DOWN_THRESHOLD) / (BOOM_FORCE_UP_MAX - ELEV_BREAK_POWER_DOWN_THRESHOLD);
					mElevAccelCurrent = ELEV_BREAK_POWER_DOWN + (_percentToMax * ELEV_BREAK_POWER_DOWN_EXTRA);
				}else if (OPTION_VARIABLE_BRAKE_SPEED){
					mElevAccelCurrent = ELEV_BREAK_POWER_DOWN;
				}else{
					mElevAccelCurrent = ELEV_BREAK_POWER_DOWN_CONST;
				}
			}
		}else{ 
			// Without the brake the sound is quieter and lower, e.g. vertical speed 85 gives
			// volume 1 and pitch about 1.21.
			updateBrakeAudio(Mathf.Abs(mArtElevator.rigidbody2D.velocity.y) / 85f, Mathf.Abs(mArtElevator.rigidbody2D.velocity.y) / 70f);
			// remove the brakes if they have been appied
			if (mElevIsBrakingUp || mElevIsBrakingDown){
				if (OPTION_SHOW_BRAKE_STATE){
					mArtBrakeButton.GetComponent<SpriteRenderer>().sprite = mArtBrakeButtonOff;
				}
			}
			mElevIsBrakingUp = false;
			mElevIsBrakingDown = false;
			// With no brake, the elevator accelerates at 5 in its current direction.
			if (mElevDirection == Direction.UP){
				mElevAccelCurrent = ELEV_ACCEL_UP;
			}else{
				mElevAccelCurrent = ELEV_ACCEL_DOWN;
			}
		}

		// --- control the effect of terminal velocity
		if (mTerminalVelocityActive && mElevSpeedCurrent > ELEV_TERM_VEL_UP){
			// Above terminal velocity the speed drops by 10 per second and any further
			// acceleration that way is blocked, e.g. 80 going up loses about 0.17 per 60 fps
			// frame.
			mElevSpeedCurrent -= ELEV_DAMP_VEL * Time.deltaTime;
			mElevAccelCurrent = Mathf.Min(0, mElevAccelCurrent);
		}else if (mTerminalVelocityActive && mElevSpeedCurrent < ELEV_TERM_VEL_DOWN){
			mElevSpeedCurrent += ELEV_DAMP_VEL * Time.deltaTime;
			mElevAccelCurrent = Mathf.Max(0, mElevAccelCurrent);
		}

		// --- control the speed (this needs to be the last calc)
		mElevSpeedCurrent += mElevAccelCurrent * Time.deltaTime;

		// Braking that would reverse the motion stops it at exactly 0 instead; that exact zero is
		// what triggers OnElevatorStop.
		if (mElevDirection == Direction.UP && mElevSpeedCurrent < 0){
			mElevSpeedCurrent = 0;
		}else if (mElevDirection == Direction.DOWN && mElevSpeedCurrent > 0){
			mElevSpeedCurrent = 0;
		}
		// The art receives the final speed of this frame.
		mArtElevator.SetElevatorSpeed(mElevSpeedCurrent);
	}

	/// <summary>
	/// Reads the depth from the elevator transform, updates the minimap and artifact checks, and
	/// enforces the top limit and the tunnel bottom, either clamping or calling the crash handlers.
	/// </summary>
	void checkElevatorPosition(){

		// update elevator position
		Vector3 elevPosLocal = mArtElevator.transform.localPosition;
		// Local y is negated so that depth grows downward.
		mElevDepthCurrent = -elevPosLocal.y;

		// progress minimap
		mArtMiniMap.SetDepthPercent(mElevDepthCurrent / mTunnelDepthBeforeExplosion);

		// check for potential artifact unlock
		if (!OPTION_COLLECT_WITH_EXPLOSION && mElevDepthCurrent > mStatMaxUnlockDepth){
			// With explosion collecting off, artifacts unlock at the elevator's own depth, checked
			// as a zero-width range.
			GroundAndArtifactManager.Instance.CheckForUnlockedArtifact(mElevDepthCurrent, mElevDepthCurrent);
		}


		// Above the top limit: going up faster than 8 busts through unless invincible; otherwise
		// the elevator is pinned at the limit with speed 0.
		if (mElevDepthCurrent < ELEVATOR_TOP_LIMIT){

			if (mElevSpeedCurrent > SPEED_UP_FOR_CRASH && !OPTION_MAKE_INVINCIBLE){
				OnElevatorBustThroughTopOfTunnel();		// ... destroy shack - knock equipment - account for this ...
			}else{
				// Pinning writes the limit back to the transform so the art does not drift above
				// it.
				mElevSpeedCurrent = 0;
				mElevDepthCurrent = ELEVATOR_TOP_LIMIT;
				elevPosLocal.y = -mElevDepthCurrent;
				mArtElevator.transform.localPosition = elevPosLocal;
			}



		}else if (mElevDepthCurrent > mTunnelDepth){
			// Below the tunnel bottom the elevator is always put back on the bottom; the crash
			// test only decides whether that ends the run.
			mElevDepthCurrent = mTunnelDepth;
			elevPosLocal.y = -mElevDepthCurrent;
			mArtElevator.transform.localPosition = elevPosLocal;

			// Faster than 8 downward crashes; slower contacts zero the speed, which OnElevatorStop
			// then treats as a stop at the bottom.
			if (mElevSpeedCurrent < SPEED_DOWN_FOR_CRASH && !OPTION_MAKE_INVINCIBLE){
				OnElevatorCrashAtBottom();	// simple!! ... then wait a second --- then open menu choice...
			}else{
				mElevSpeedCurrent = 0;
			}
		}
	}

	/// <summary>
	/// Passes the brake state to the elevator art and drives the brake sparks. mElevIsStopped still
	/// holds last frame's value here, since Update updates it after this call.
	/// </summary>
	void updateElevatorArt(){

		int _depthForSpeedMarker = (int)(mArtElevator.transform.localPosition.y * DEPTH_TO_READOUT_RATIO);
		if (_depthForSpeedMarker < 0){
			_depthForSpeedMarker *= -1;
		}else{
			_depthForSpeedMarker = 0;
		}

		// The art receives the same on/off brake state whichever direction the elevator is moving.
		mArtElevator.ChangeBrakeState(mElevIsBrakingUp || mElevIsBrakingDown);

		bool _shouldShowParticles = false;
		// Sparks need play, motion and braking; otherwise emission is switched off below.
		if (mElevIsInPlay && !mElevIsStopped){
			if (mElevIsBrakingUp || mElevIsBrakingDown){
				_shouldShowParticles = true;
				float _percentOfTerminalVelocity;
				if (mElevDirection == Direction.DOWN){
					// The spark intensity is the fraction of terminal velocity clamped to 0..1,
					// e.g. -35 going down gives 0.5.
					_percentOfTerminalVelocity = Mathf.Max(0f, Mathf.Min(1f, mElevSpeedCurrent / ELEV_TERM_VEL_DOWN));
					mParticleBrakesTop.simulationSpace = ParticleSystemSimulationSpace.World;
					mParticleBrakesBot.simulationSpace = ParticleSystemSimulationSpace.Local;
				}else{
					_percentOfTerminalVelocity = Mathf.Max(0f, Mathf.Min(1f, mElevSpeedCurrent / ELEV_TERM_VEL_UP));
					mParticleBrakesTop.simulationSpace = ParticleSystemSimulationSpace.Local;
					mParticleBrakesBot.simulationSpace = ParticleSystemSimulationSpace.World;
				}
				// At 0.5, both rates are 3 + 57 * 0.5 = 31.5, the top start speed is 7.5 and the
				// bottom start speed is 5.
				mParticleBrakesTop.emissionRate = ELEV_BRAKE_PARTICLE_RATE_MIN + (ELEV_BRAKE_PARTCLE_RATE_MAX - ELEV_BRAKE_PARTICLE_RATE_MIN) * _percentOfTerminalVelocity;
				mParticleBrakesBot.emissionRate = ELEV_BRAKE_PARTICLE_RATE_MIN + (ELEV_BRAKE_PARTCLE_RATE_MAX - ELEV_BRAKE_PARTICLE_RATE_MIN) * _percentOfTerminalVelocity;
				mParticleBrakesTop.startSpeed = ELEV_BRAKE_PART_VEL_TOP_MIN + (ELEV_BRAKE_PART_VEL_TOP_MAX - ELEV_BRAKE_PART_VEL_TOP_MIN) * _percentOfTerminalVelocity;
				mParticleBrakesBot.startSpeed = ELEV_BRAKE_PART_VEL_BOT_MIN + (ELEV_BRAKE_PART_VEL_BOT_MAX - ELEV_BRAKE_PART_VEL_BOT_MIN) * _percentOfTerminalVelocity;
			}
		}
		mParticleBrakesTop.enableEmission = _shouldShowParticles;
		mParticleBrakesBot.enableEmission = _shouldShowParticles;

	}

	/// <summary>
	/// Acts once per stop. Stopping deeper than 2 going down drops the bomb and turns the elevator
	/// up; stopping shallower than 1 going up turns it down and hands out the next bomb, sized by
	/// mElevSpeedWhenStartBrake. Any other stop leaves the direction as it is, so the elevator
	/// accelerates again the next frame.
	/// </summary>
	void OnElevatorStop(){

		// --- update where the state currently is
		if (!mElevIsStopped){
			mElevIsStopped = true;

			// Reaching the bottom and stopping counts as a success, so the bottom-crash counter is
			// refilled.
			if (mElevDirection == Direction.DOWN && mElevDepthCurrent > DEPTH_BEFORE_CAN_PLACE_BOMB){

				mTimesUntilRemediateBottom = TIMES_TO_REPEAT_UNTIL_REMEDIATE_BOTTOM;

				// --- place the explosive
				DropExplosive();

				// ---- elevator is now going up
				mElevDirection = Direction.UP;

				// The fuse stops at the drop; a new one starts on the next descent.
				setTimerDownVisible(false);


				// The bomb size is recognised from mBoomPowerCurrent by exact equality with the
				// constants, only for the placement sound and the analytics label.
				Dictionary<string, string> _dicParam = new Dictionary<string, string>();
				if (mBoomPowerCurrent == BOOM_POWER_BIG){
					SoundController.playSoundID(SoundMap.SoundID.PlaceExplosionBig);
					_dicParam.Add("Bomb_Type",BombSize.Mega_Bomb.ToString());
				}else if (mBoomPowerCurrent == BOOM_POWER_MED){
					SoundController.playSoundID(SoundMap.SoundID.PlaceExplosionMed);
					_dicParam.Add("Bomb_Type",BombSize.Large_Bomb.ToString());
				}else{
					SoundController.playSoundID(SoundMap.SoundID.PlaceExplosionSmall);
					_dicParam.Add("Bomb_Type",BombSize.Small_Bomb.ToString());
				}
				AnalyticsManager.TrackEvent(AnalyticsManager.EventID.Bomb_Explode, _dicParam);

			}else if (mElevDirection == Direction.UP && mElevDepthCurrent < DEPTH_NEEDED_BEFORE_GOING_DOWN){

				// A controlled stop at the top refills the top-crash counter.
				mTimesUntilRemediateTop = TIMES_TO_REPEAT_UNTIL_REMEDIATE_TOP;

				// ---- elevator is now going down
				mElevDirection = Direction.DOWN;

				// should only store this after the explosion ... but what if they then drop the elevator and it crashes --- does that count ....?
				mTunnelDepthBeforeExplosion = mTunnelDepth;

				// auto drop the brakes at the top
				if (OPTION_TOGGLE_BRAKE){
					mBrakeButtonDownPressed = false;
					mBrakeButtonUpPressed = false;
				}

				Dictionary<string, string> _dicParam = new Dictionary<string, string>();
				// Every turnaround at the top counts as one pickup before the size is chosen.
				mStatBombPickup++;
				PlayerPrefs.SetInt(KEY_FOR_BOMB_PICKUP, mStatBombPickup);

				// --- based on stop, pick boom power ... if you have it go at go down, you'll get the big one ... if you hit the brakes too, you will get the small one
				if (mElevSpeedWhenStartBrake > SPEED_FOR_BOOM_BIG){
					// Brake onset above 45 gives the big bomb, e.g. braking at 50 gives big, at 30
					// medium and at 10 small.
					mStatBombPickupLarge++;
					mStatBombPickupLargeGame++;
					PlayerPrefs.SetInt(KEY_FOR_BOMB_PICKUP_LARGE, mStatBombPickupLarge);
					mBoomPowerCurrent = BOOM_POWER_BIG;
					mArtTimerGoingDown.SetBoomSize(TimerDisplay.BoomSize.BIG);
					mArtExplosive.GetComponent<ExplosivePlacedInTunnel>().SetBoomSize(TimerDisplay.BoomSize.BIG);
					SoundController.playSoundID(SoundMap.SoundID.PickupExplosionBig);
					SoundController.playSoundID(SoundMap.SoundID.PickupExplosionPingBig);
					_dicParam.Add("Bomb_Type",BombSize.Mega_Bomb.ToString());
				}else if (mElevSpeedWhenStartBrake > SPEED_FOR_BOOM_MED){
					mStatBombPickupMed++;
					mStatBombPickupMedGame++;
					PlayerPrefs.SetInt(KEY_FOR_BOMB_PICKUP_MED, mStatBombPickupMed);
					mBoomPowerCurrent = BOOM_POWER_MED;
					mArtTimerGoingDown.SetBoomSize(TimerDisplay.BoomSize.MED);
					mArtExplosive.GetComponent<ExplosivePlacedInTunnel>().SetBoomSize(TimerDisplay.BoomSize.MED);
					SoundController.playSoundID(SoundMap.SoundID.PickupExplosionMed);
					SoundController.playSoundID(SoundMap.SoundID.PickupExplosionPingMed);
					_dicParam.Add("Bomb_Type",BombSize.Large_Bomb.ToString());
				}else{
					mStatBombPickupSmall++;
					mStatBombPickupSmallGame++;
					PlayerPrefs.SetInt(KEY_FOR_BOMB_PICKUP_SMALL, mStatBombPickupSmall);
					mBoomPowerCurrent = BOOM_POWER_SMALL;
					mArtTimerGoingDown.SetBoomSize(TimerDisplay.BoomSize.SMALL);
					mArtExplosive.GetComponent<ExplosivePlacedInTunnel>().SetBoomSize(TimerDisplay.BoomSize.SMALL);
					SoundController.playSoundID(SoundMap.SoundID.PickupExplosionSmall);
					SoundController.playSoundID(SoundMap.SoundID.PickupExplosionPingSmall);
					_dicParam.Add("Bomb_Type",BombSize.Small_Bomb.ToString());
				}
				// The analytics event carries the chosen size label.
				AnalyticsManager.TrackEvent(AnalyticsManager.EventID.Bomb_Pickup, _dicParam);


				// --- for testing --- if you have enabled this -- every explosion is even bigger
				if (OPTION_DIG_MASSIVE_HOLES){
					// The cheat power replaces the chosen size after the size-specific visuals and
					// sounds have played.
					mBoomPowerCurrent = BOOM_POWER_CHEAT;
				}

				// --- do some feedback
				showFeedbackUp();

				// A new fuse is computed from the now deeper tunnel for the descent that follows.
				setTimerDownVisible(true);
			}

		}

	}

	/// <summary>
	/// Places the bomb art at the current depth, disables the brakes and arms the
	/// DURATION_BEFORE_EXPLOSION countdown that updateTimer runs.
	/// </summary>
	void DropExplosive(){

		// --- set current depth to drop
		mExplosiveDepth = mElevDepthCurrent;

		// --- place the explosive - make it visible
		Vector3 _newLocation = mArtExplosive.transform.localPosition;
		// The art's local y is the negated depth, the same convention as the elevator.
		_newLocation.y = -mExplosiveDepth;
		mArtExplosive.transform.localPosition = _newLocation;
		mArtExplosive.SetActive(true);

		// --- brake ability only returns after the bomb has gone off
		mBrakeEnabled = false;

		// --- set up explosion
		mExplosivePlaced = true;
		// About 0.5 s of Time.deltaTime later, updateTimer calls DetonateExplosive.
		mTimeUntilBoom = DURATION_BEFORE_EXPLOSION;

		if (OPTION_TOGGLE_BRAKE){
			mBrakeButtonDownPressed = false;
			mBrakeButtonUpPressed = false;
		}
	}

	/// <summary>
	/// Counts the explosion, launches the elevator upward, deepens the tunnel by whatever reach the
	/// blast has left below the tunnel bottom, shows depth feedback, redraws the tunnel with the
	/// bomb still marked as placed, then checks for artifacts.
	/// </summary>
	void DetonateExplosive(){ 
		// Detonation does nothing unless a bomb is placed, so a stray call cannot deepen the
		// tunnel twice.
		if (mExplosivePlaced){

			mStatBombExploded++;
			PlayerPrefs.SetInt(KEY_FOR_BOMB_EXPLOSION, mStatBombExploded);

			if (mBoomPowerCurrent == BOOM_POWER_BIG){
				mStatBombExplodedLarge++;
				PlayerPrefs.SetInt(KEY_FOR_BOMB_EXPLOSION_LARGE, mStatBombExplodedLarge);
				SoundController.playSoundID(SoundMap.SoundID.ExplosionDownBig);
			}else if (mBoomPowerCurrent == BOOM_POWER_MED){
				mStatBombExplodedMed++;
				PlayerPrefs.SetInt(KEY_FOR_BOMB_EXPLOSION_MED, mStatBombExplodedMed);
				SoundController.playSoundID(SoundMap.SoundID.ExplosionDownMed);
			}else{
				mStatBombExplodedSmall++;
				PlayerPrefs.SetInt(KEY_FOR_BOMB_EXPLOSION_SMALL, mStatBombExplodedSmall);
				SoundController.playSoundID(SoundMap.SoundID.ExplosionDownSmall);
			}

			// --- boom is in the air now
			mBrakeEnabled = true;

			// --- move elevator to the top with enough speed so that the boom doesn't reach it yet ...
			float _boomForce = Mathf.Min(BOOM_FORCE_UP_MAX, BOOM_FORCE_UP_PER_DEPTH * mTunnelDepth);
			// Direction is already UP from OnElevatorStop, so this positive speed is a launch,
			// e.g. 13.3 for a tunnel 33.3 deep.
			mElevSpeedCurrent = _boomForce;

			// --- remove the visual representation of the explosive - to let the bomb go boom
			mArtExplosive.SetActive(false);

			// --- the boom must exceed the current location of the
			float _totalBoom = mBoomPowerCurrent;
			// Example: a small bomb (6.67) dropped at 30 in a tunnel 33.3 deep gives 6.67 * 0.8 =
			// 5.33, then minus 3.33 = 2.0, then / 0.8 = 2.5, so the tunnel grows to 35.8.
			_totalBoom *= BOOM_EFFICIENCY_AIR;				// some gets lost from being in the air ...
			_totalBoom -= mTunnelDepth - mExplosiveDepth;	// take yourself back to where it started
			_totalBoom /= BOOM_EFFICIENCY_AIR;				// back to the full boom
			_totalBoom *= BOOM_EFFICIENCY_DOWN;
			// A blast that cannot reach past the bottom adds nothing, and its feedback amount is
			// 0.
			if (_totalBoom > 0){
				mTunnelDepth += _totalBoom;
			}else{
				_totalBoom = 0f;
			}
			// Share of the bomb's reach that went into new depth, 2.5 / 6.67 = 0.375 in the
			// example; above 0.98 counts as perfect feedback.
			float _percentOfBoom = _totalBoom / mBoomPowerCurrent;
			showFeedbackDown(_totalBoom, _percentOfBoom);
			// add explosion art at the elevator
			GameObject _goBoom = (GameObject) Instantiate(mPrefabExplosionInTunnel);
			// The blast art is parented to the ground holder at the elevator's world position.
			_goBoom.transform.parent = mArtGroundHolder.transform;
			Vector3 _pos = mArtElevator.transform.position;
			_goBoom.transform.position = _pos;
			_goBoom.name = "ExplosionInTunnel";

			// --- draw the tunel deeper
			drawTunnel(false);

			// --- not filled with explosive anymore
			mExplosivePlaced = false;

			// --- has the boom uncovered an artifact in the tunnel
			if (OPTION_COLLECT_WITH_EXPLOSION){
				// Checks artifacts from 3 units above the drop depth to 3 below it.
				GroundAndArtifactManager.Instance.CheckForUnlockedArtifact(mExplosiveDepth - COLLECT_ARTIFACT_ABOVE_BOOM_DIST, mExplosiveDepth + COLLECT_ARTIFACT_BELOW_BOOM_DIST);
			}
		}
	}

	/// <summary>
	/// Top-crash handler: it records the death, ends the run through FailGame, breaks the elevator
	/// art, throws the shack parts outward and briefly slows time for effect.
	/// </summary>
	void OnElevatorBustThroughTopOfTunnel(){

		devTrace("Gameplay.OnElevatorBustThroughTopOfTunnel()");
		devTrace("    speed when cross threshold: " + mElevSpeedCurrent);


		// --- this failed game is because of the top
		AnalyticsManager.TrackEvent(AnalyticsManager.EventID.EndGame_CrashTop);

		// Counts toward the top remedial shown once this reaches 0.
		mTimesUntilRemediateTop--;

		mStatMinersKilled++;
		mStatMinersKilledTop++;
		PlayerPrefs.SetInt(KEY_FOR_MINERS_KILLED, mStatMinersKilled);
		PlayerPrefs.SetInt(KEY_FOR_MINERS_KILLED_TOP, mStatMinersKilledTop);

		SoundController.playSoundID(SoundMap.SoundID.SmashGoingUp);
		updateBrakeAudio(0, 0);
		// FailGame runs first, so the run is already over while the physics effects below play
		// out.
		FailGame(DeathType.Crash_Top);


		// --- make the elevator "explode" -
		mArtElevator.BustThroughTop();


		// --- make the shack fall apart - and move some of it around wildly
		if (mShackParts != null){
			// Each part becomes dynamic and is pushed along its world position from the origin,
			// scaled by the speed at the moment of the burst.
			foreach (GameObject _go in mShackParts){
				Rigidbody2D _rigidbody = _go.GetComponent<Rigidbody2D>();
				_rigidbody.isKinematic = false;
				_rigidbody.AddForce((_rigidbody.gameObject.transform.position - Vector3.zero) * mElevSpeedCurrent * 4);
			}
		}

		if (mArtShackBackground != null){
			mArtShackBackground.SetActive(false);
		}
		
		
		// Drops to 0.2 time scale at once; the ValueTo below ramps it back to 1 over 0.5 s after a
		// 0.1 s delay, calling OnChangeTimeScale on every step.
		OnChangeTimeScale(0.2f);

		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.2f, "to", 1f, "time", 0.5f, "delay", 0.1f, "onupdate", "OnChangeTimeScale"));
	}

	/// <summary>
	/// Keeps the physics step in proportion to the time scale so physics keeps the same number of
	/// steps per scaled second.
	/// </summary>
	void OnChangeTimeScale(float _value){

		Time.timeScale = _value;
		// At a scale of 0.2, fixedDeltaTime is 1/60 * 0.2, about 0.0033 s.
		Time.fixedDeltaTime = 1f/ FRAMES_PER_SECOND_TARGET * Time.timeScale;
	}

	/// <summary>
	/// Bottom-crash handler: it records the death, ends the run and leaves blast art at the
	/// elevator's world position.
	/// </summary>
	void OnElevatorCrashAtBottom(){

		// --- this failed game is because of the bottom
		AnalyticsManager.TrackEvent(AnalyticsManager.EventID.EndGame_CrashBottom);

		// Counts toward the bottom remedial, which ShowGameOverScreen checks first.
		mTimesUntilRemediateBottom--;

		mStatMinersKilled++;
		mStatMinersKilledBottom++;
		PlayerPrefs.SetInt(KEY_FOR_MINERS_KILLED, mStatMinersKilled);
		PlayerPrefs.SetInt(KEY_FOR_MINERS_KILLED_BOTTOM, mStatMinersKilledBottom);

		SoundController.playSoundID(SoundMap.SoundID.SmashGoingDown);
		updateBrakeAudio(0, 0);


		// FailGame runs before the effects so later frames take the not-in-play path.
		FailGame(DeathType.Crash_Bottom);

		// --- make it go kaboom and crash a little bit - but do it at the bottom
		Vector3 _goLocationOfcrash = mArtElevator.transform.position;
		// The blast art is parented to the ground holder at the crash spot.
		GameObject _boom = (GameObject) Instantiate(mPrefabExplosion);
		_boom.transform.parent = mArtGroundHolder.transform;
		_boom.transform.position = _goLocationOfcrash;
		_boom.name = "Explosion_crashAtBottom";


		mArtElevator.CrashElevatorAtBottom();

	}

	/// <summary>
	/// Fuse-expiry handler, reached from updateTimer when the fuse runs out during a descent.
	/// </summary>
	void OnElevatorExplodeGoingDown(){

		// --- this failed game is because of the bomb
		AnalyticsManager.TrackEvent(AnalyticsManager.EventID.EndGame_Fuse);
		// Counts toward the fuse remedial.
		mTimesUntilRemediateFuse--;

		mStatMinersKilled++;
		mStatMinersKilledFuse++;
		PlayerPrefs.SetInt(KEY_FOR_MINERS_KILLED, mStatMinersKilled);
		PlayerPrefs.SetInt(KEY_FOR_MINERS_KILLED_FUSE, mStatMinersKilledFuse);

		SoundController.playSoundID(SoundMap.SoundID.ExplosionGoingDown);
		updateBrakeAudio(0, 0);
		// Ending the run clears mElevIsInPlay, so updateTimer is not called again and this handler
		// cannot repeat.
		FailGame(DeathType.Fuse_Exploded);

		mArtElevator.ExplodeElevatorGoingDown();
	}

	/// <summary>
	/// Does nothing before the first StartGame, so the intro camera tweens are left alone.
	/// Afterwards it sets only the camera y, following the intact elevator, the helmet or the
	/// torso, and when not in play it adds at most one sky tile per call.
	/// </summary>
	void updateCamera(){
		if (mHasPlayedOnce){
			Vector3 _posCamera = mCameraGameplay.transform.localPosition;

			// ... this is a speed-dependent offset
			float _velocity = 0f;

			float _percentToMax;
			float _newCamDepth;

			bool _cameraEase = true;
			// A broken elevator at or below ground is followed through the helmet; above ground,
			// after a top burst, through the torso.
			if (mArtElevator.mElevatorIsInParts && mElevDepthCurrent >= 0){
				_newCamDepth = mArtMinerHelmet.transform.position.y;
				_velocity = mArtMinerHelmet.rigidbody2D.velocity.y;
				_cameraEase = false;
			}else if (mArtElevator.mElevatorIsInParts && mElevDepthCurrent < 0){
				_newCamDepth = mArtMinerRagDollTorso.transform.position.y;
				_velocity = mArtMinerRagDollTorso.rigidbody2D.velocity.y;
				_cameraEase = false;
			}else{
				// The intact elevator is followed at its exact world y with no easing unless the
				// lead option is on.
				_newCamDepth = mArtElevator.transform.position.y;
				_velocity = mElevSpeedCurrent;
			}
			// Lead is added only for the intact elevator and only when CAMERA_MOVE_WITH_ELEVATOR
			// is true.
			if (_cameraEase && CAMERA_MOVE_WITH_ELEVATOR){
				if (_velocity < 0){
					// Example going down at -8: (-8 + 1) / -15 = 0.47, so the camera leads by -2 *
					// 0.47 = -0.93.
					_percentToMax = (_velocity - CAMERA_LEAD_MIN_SPEED_DOWN) / CAMERA_LEAD_MAX_SPEED_DOWN;
					_percentToMax = Mathf.Max(0f, Mathf.Min(1f, _percentToMax));
					_newCamDepth += CAMERA_LEAD_DISTANCE_DOWN * _percentToMax;
				}else{
					_percentToMax = (_velocity - CAMERA_LEAD_MIN_SPEED_UP) / CAMERA_LEAD_MAX_SPEED_UP;
					_percentToMax = Mathf.Max(0f, Mathf.Min(1f, _percentToMax));
					_newCamDepth += CAMERA_LEAD_DISTANCE_UP * _percentToMax;
				}
			}else if (mArtElevator.mElevatorIsInParts){
				// ... when following the broken elevator parts, smooth the "ease"
				_newCamDepth = _posCamera.y + (_newCamDepth - _posCamera.y) * CAMERA_FOLLOW_EASE;
			}
			
			// When following parts, the camera moves 20% of the gap per call, e.g. from 10 toward
			// 0 it lands on 8.
			_posCamera.y = _newCamDepth;
			mCameraGameplay.transform.localPosition = _posCamera;

			// Sky tiles are added only outside play, as the camera rises during the title flight
			// or a top burst.
			if (!mElevIsInPlay){

				// ... add to the sky if it needs more tiles...
				float _depthDifferentToCreateTile = _posCamera.y - DEPTH_TO_START_ADDING_SKY_TILES;
				// Example: camera at y 100 gives ceil(11.7 / 6.3) = 2 tiles needed; with none yet,
				// one goes at 88.3 now and the next at 94.6 on a later call.
				int _indexNeededToShow = Mathf.CeilToInt(_depthDifferentToCreateTile / DEPTH_OF_SINGLE_SKY_TILE);
				if (_indexNeededToShow > mSkyTiles.Count){
					GameObject _goNewBackgroundPeice = (GameObject) Instantiate(mPrefabSky);
					float _depthForNewTile = DEPTH_TO_START_ADDING_SKY_TILES + (mSkyTiles.Count * DEPTH_OF_SINGLE_SKY_TILE);
					_goNewBackgroundPeice.transform.parent = mArtSkyHolder.transform;
					_goNewBackgroundPeice.transform.localPosition = new Vector3(0.45f, _depthForNewTile, 0f);
					mSkyTiles.Add(_goNewBackgroundPeice);

				}
			}
		}
	}



	/// <summary>
	/// Updates the depth label, adds ground, tunnel and mask tiles and artifacts down to the
	/// current depth, sets damage limits from the bomb size, then writes per-slice mask widths
	/// around the blast and moves the bottom wall. _removeDamage is passed to setTunnelWidth for
	/// tiles overlapping the blast range.
	/// </summary>
	void drawTunnel(bool _removeDamage){

		// --- the depth for display is driven by this level of resolution
		mTunnelDepthReadout = Mathf.CeilToInt(mTunnelDepth * DEPTH_TO_READOUT_RATIO);
		// The readout rounds up, e.g. 35.8 units gives ceil(107.5) = 108.
		mLabelDepth.text = "DEPTH " + mTunnelDepthReadout.ToString();


		// --- begin adding siding as needed
		float _depthDifferentToCreateTile = mTunnelDepth + DEPTH_BEYOND_BOTTOM_TO_DRAW - DEPTH_TO_START_ADDING_TILES;
		// Tiles cover the tunnel plus 14 below it, e.g. 33.3 deep needs ceil(47.3 / 12.7) = 4
		// tiles.
		int _indexNeededToShow = Mathf.CeilToInt(_depthDifferentToCreateTile / DEPTH_OF_SINGLE_GROUND_TILE);

		float _depthForNewTile;
		Vector3 _pos;

		GameObject _goGround;
		GameObject _goTunnel;
		// This loop adds tiles only while the ground and tunnel lists have the same length, one of
		// each per pass.
		while (_indexNeededToShow > mGroundTiles.Count){
			if (mGroundTiles.Count != mTunnelTiles.Count){
				devTrace(" ERROR - number of ground tiles does not match the number of Tunnel Tiles");
			}else{

				// --- pick a tile
				int _tilesRemainingToPick = mGroundTiles.Count + 1;
				int _tileIndexToUse = 0;
				_goGround = GroundAndArtifactManager.Instance.mGroundTiles[GroundAndArtifactManager.Instance.mGroundTiles.Length - 1].mArtGroundTile;
				_goTunnel = GroundAndArtifactManager.Instance.mGroundTiles[GroundAndArtifactManager.Instance.mGroundTiles.Length - 1].mArtTunnelTile;
				for (int i=0; i<GroundAndArtifactManager.Instance.mGroundTiles.Length; i++){
					_tilesRemainingToPick -= GroundAndArtifactManager.Instance.mGroundTiles[i].mTimesToRepeat;
					if (_tilesRemainingToPick <= 0){
						_tileIndexToUse = i;
						_goGround = GroundAndArtifactManager.Instance.mGroundTiles[_tileIndexToUse].mArtGroundTile;
						_goTunnel = GroundAndArtifactManager.Instance.mGroundTiles[_tileIndexToUse].mArtTunnelTile;
						break;
					}
				}

				// --- add the background peice
				_depthForNewTile = DEPTH_TO_START_ADDING_TILES + (mGroundTiles.Count * DEPTH_OF_SINGLE_GROUND_TILE);
				// The depth is negated for local y, e.g. the fourth tile sits at -38.1.
				_depthForNewTile *= -1f;
				// ... the front siding art piece
				GameObject _goNewBackgroundPeice = (GameObject) Instantiate(_goGround);
				_goNewBackgroundPeice.transform.parent = mArtGroundHolder.transform;
				_goNewBackgroundPeice.transform.localPosition = new Vector3(0, _depthForNewTile, 0);
				mGroundTiles.Add(_goNewBackgroundPeice);
				_goNewBackgroundPeice.name = "GroundTile " + mGroundTiles.Count.ToString();

				// ... the back siding art piece
				GameObject _goNewTunnelPeice = (GameObject) Instantiate(_goTunnel);
				_goNewTunnelPeice.transform.parent = mArtTunnelHolder.transform;
				_goNewTunnelPeice.transform.localPosition = new Vector3(0, _depthForNewTile, 0);
				mTunnelTiles.Add(_goNewTunnelPeice);
				_goNewTunnelPeice.name = "TunnelTile " + mTunnelTiles.Count.ToString();
			}
		}

		// --- fill in artifact objects as needed
		float _depthUntilNeedAnotherArtifactSet = mTunnelDepth + DEPTH_BEYOND_BOTTOM_TO_DRAW;
		// Requests only the range between the deepest depth already drawn and the current tunnel
		// plus 14.
		List<ArtifactDefinition> _newArtifatacts = GroundAndArtifactManager.Instance.GetNextArtifacts(mArtifactDepthDrawn, _depthUntilNeedAnotherArtifactSet);
		// The drawn mark never moves up, so a shallower tunnel after a reset asks for nothing new.
		if (_depthUntilNeedAnotherArtifactSet > mArtifactDepthDrawn){
			mArtifactDepthDrawn = _depthUntilNeedAnotherArtifactSet;
		}
		if (_newArtifatacts.Count > 0){
			for (int i=0; i<_newArtifatacts.Count; i++){																// for EACH artifact piece to add 
				ArtifactDefinition _artifact = _newArtifatacts[i];
				GameObject _goArt = _artifact.mArt;
				GameObject _goNewArtPeice = (GameObject) Instantiate(_goArt);
				_goNewArtPeice.transform.parent = mArtGroundArtifactHolder.transform;
				_artifact.SetArtifactArt_inGame(_goNewArtPeice);
				_pos = new Vector3();
				_pos.y = -_artifact.mDepth;																		// that piece is the correct distance from the top of the shaft
				// A coin flip picks the side; collectible artifacts sit at exactly ±1.3 and the
				// rest at a random x further out.
				float _randLeftOrRight = Random.value;																// flip for left or right side
				if (_randLeftOrRight < 0.5f){																		// left side ...
					if (_artifact.mIsCollectible){
						_pos.x = -1.3f;	// NO RANDOMNESS
					}else{
						_pos.x = Random.Range(-2.7f, -1.5f);
					}
				}else{																								// right side ...
					if (_artifact.mIsCollectible){
						_pos.x = 1.3f;	// NO RANDOMNESS
					}else{
						_pos.x = Random.Range(1.5f, 2.5f);
					}
				}
				_goNewArtPeice.transform.localPosition = _pos;
				mArtifactObjects.Add(_goNewArtPeice);
			}
		}

		// ... tunnel masking tiles ... (this does NOT have an existing prepopulated list .... )
		float _numTilesNeededForMasks = Mathf.CeilToInt((mTunnelDepth - DEPTH_TO_START_ADDING_TILES)/TUNNEL_MASK_DEPTH);

		// One mask tile per 0.5 units of tunnel, e.g. ceil(33.3 / 0.5) = 67; the float count is
		// compared against the list size.
		while (_numTilesNeededForMasks > mTunnelMaskTiles.Count){

			_depthForNewTile = DEPTH_TO_START_ADDING_TILES + (mTunnelMaskTiles.Count * TUNNEL_MASK_DEPTH);
			_depthForNewTile *= -1f;
			GameObject _goNewMask = (GameObject) Instantiate(mPrefabTunnelMask);
			mTunnelMaskTiles.Add(_goNewMask.GetComponent<TunnelMask>());
			_goNewMask.transform.parent = mArtGroundHolder.transform;
			_goNewMask.transform.localPosition = new Vector3(0, _depthForNewTile, 0);
		}


		// ==> the amount of damage given is dependent upon your boom size
		if (mBoomPowerCurrent == BOOM_POWER_BIG){
			// Bigger bombs allow more of each mask to be removed and more pixel variation: 0.9/4
			// big, 0.5/4 medium, 0.2/2 small.
			TunnelMask.MAX_PERCENTAGE_TO_REMOVED = 0.9f;
			TunnelMask.MAX_PIXEL_VARIENT = 4;
		}else if (mBoomPowerCurrent == BOOM_POWER_MED){
			TunnelMask.MAX_PERCENTAGE_TO_REMOVED = 0.5f;
			TunnelMask.MAX_PIXEL_VARIENT = 4;
		}else{
			TunnelMask.MAX_PERCENTAGE_TO_REMOVED = 0.2f;
			TunnelMask.MAX_PIXEL_VARIENT = 2;
		}

		// ==> set tunnel masking
		float _boostOnRising, _boostInCurrentSegment;
		// With a bomb placed, the damage range runs up to 90% of the lesser of the drop depth and
		// the air reach, and down to 20% of the lesser of the gap to the bottom and the air reach.
		if (mExplosivePlaced){
			_boostOnRising = Mathf.Min(mExplosiveDepth - DEPTH_TO_START_ADDING_TILES, mBoomPowerCurrent * BOOM_EFFICIENCY_AIR) * 0.9f;
			_boostInCurrentSegment = Mathf.Min(mTunnelDepth - mExplosiveDepth, mBoomPowerCurrent * BOOM_EFFICIENCY_AIR) * 0.2f;
		}else{
			// With no bomb, the range covers the whole tunnel from 0 to the bottom at width 0.
			mExplosiveDepth = DEPTH_TO_START_ADDING_TILES;
			_boostOnRising = 0;
			_boostInCurrentSegment = mTunnelDepth - mExplosiveDepth;
		}
		// Example, small bomb at 30 with the bottom at 35.8: rising reach min(30, 5.33) * 0.9 =
		// 4.8 and lower reach min(5.8, 5.33) * 0.2 = 1.07, so the range is 25.2 to 31.07.
		float _startBoomMark = mExplosiveDepth - _boostOnRising;
		float _endBoomMark = mExplosiveDepth + _boostInCurrentSegment;

		List<float> _valuesOfMaskSegment = new List<float>();
		// Each mask tile is split into NUMBER_OF_MASK_SLICES slices of equal height, whose values
		// are reused in this one list for every tile.
		float _masterMaskSize = TUNNEL_MASK_DEPTH / TunnelMask.NUMBER_OF_MASK_SLICES;
		for (int i=0; i<TunnelMask.NUMBER_OF_MASK_SLICES; i++){
			_valuesOfMaskSegment.Add(0);
		}
		for (int i=0; i<mTunnelMaskTiles.Count; i++){

			float _depthOfSingleMask = DEPTH_TO_START_ADDING_TILES + (i * TUNNEL_MASK_DEPTH);
			// A tile is touched when its slice span overlaps the blast range; tiles wholly above
			// the range keep their last widths.
			float _depthOfMaxMask = _depthOfSingleMask + (_masterMaskSize * (TunnelMask.NUMBER_OF_MASK_SLICES - 1));
			// Tiles below the blast range but above the bottom are handled in the else branch
			// further down.
			if (_depthOfMaxMask > _startBoomMark){
				if (_depthOfSingleMask < _endBoomMark){
					for (int j=0; j<TunnelMask.NUMBER_OF_MASK_SLICES; j++){
						_depthForNewTile = _depthOfSingleMask + j * _masterMaskSize;
						// Slices above the range get 0, slices below it get 0 inside the tunnel
						// and -1 past the bottom, and slices inside it get a blast width.
						if (_depthForNewTile < _startBoomMark){
							_valuesOfMaskSegment[j] = 0;
						}else if (_depthForNewTile > _endBoomMark){
							if (_depthForNewTile < mTunnelDepth){
								_valuesOfMaskSegment[j] = 0;
							}else{
								_valuesOfMaskSegment[j] = -1;
							}
						}else{
							// calc how far along we are, and faste what will remain less if you're on the way up
							float _widthBlastNow;
							if (mExplosivePlaced){
								if (_depthForNewTile < mExplosiveDepth){
									// Above the bomb the fraction t rises from 0 at the top of the
									// range, shaped as t^(1 - t), e.g. t = 0.5 gives 0.71.
									_widthBlastNow = (_depthForNewTile - _startBoomMark) / _boostOnRising;
									_widthBlastNow =  Mathf.Pow(_widthBlastNow, (1f - _widthBlastNow));
								}else{
									// Below the bomb the fraction falls to 0 at the end of the
									// range, shaped by a 0.4 power, e.g. 0.5 gives 0.76.
									_widthBlastNow = (_endBoomMark - _depthForNewTile) / _boostInCurrentSegment;
									_widthBlastNow =  Mathf.Pow(_widthBlastNow, 0.4f);
								}
							}else{
								_widthBlastNow = 0f;
							}
							_valuesOfMaskSegment[j] = _widthBlastNow;
						}
					}
					// Tiles overlapping the blast use the caller's _removeDamage flag.
					mTunnelMaskTiles[i].setTunnelWidth(_valuesOfMaskSegment, _removeDamage);
				}else{
					// Tiles past the blast get 0 inside the tunnel and -1 below its bottom.
					for (int j=0; j<TunnelMask.NUMBER_OF_MASK_SLICES; j++){
						_depthForNewTile = _depthOfSingleMask + j * _masterMaskSize;
						if (_depthForNewTile < mTunnelDepth){
							_valuesOfMaskSegment[j] = 0;
						}else{
							_valuesOfMaskSegment[j] = -1;
						}
					}
					// Out-of-range tiles remove damage only when no bomb is placed.
					mTunnelMaskTiles[i].setTunnelWidth(_valuesOfMaskSegment, !mExplosivePlaced);
				}
				
			}
		}

		// ==> bottom wall of tunnel
		_pos = mArtTunnelBottom.transform.localPosition;
		// The bottom wall sits at the new tunnel depth.
		_pos.y = -mTunnelDepth;
		mArtTunnelBottom.transform.localPosition = _pos;
	}

	/// <summary>
	/// Order matters: StartGame puts the elevator in play, the first step may pause time, and only
	/// then is the tap UI hidden, which is why hideFullButtonTap checks for a zero time scale.
	/// </summary>
	void StartTutorial(){
		TutorialManager.ResetTutorial();
		StartGame();
		ShowNextTutorialStep();
		hideFullButtonTap();
	}

	/// <summary>
	/// Takes the next step from TutorialManager. A null step ends the tutorial, restores time and
	/// the play UI and saves the seen flag; otherwise the step's pause flag sets the time scale and
	/// its trigger type arms a tap prompt or a countdown.
	/// </summary>
	void ShowNextTutorialStep(){ devTrace("Gameplay.ShowNextTutorialStep()");

		mTutorialCurrentStep = TutorialManager.GetNextStep();

		TutorialManager.ShowArtForTutorial(mTutorialCurrentStep);

		// Null means every step has been shown.
		if (mTutorialCurrentStep == null){
			devTrace("  tutorial complete ");
			mTutorialIsShowing = false;

			mIsPaused = false;
			OnChangeTimeScale(1f);
			// Saves the seen flag so Start does not offer the tutorial again.
			PlayerPrefs.SetInt(KEY_FOR_SEEN_TUTORIAL, 1);

			mButtonBrakeTop.SetActive(true);
			mButtonBrakeBottom.SetActive(true);
			mButtonFullScreenTap.SetActive(false);
			mButtonArtifactScroll.SetActive(false);
			mButtonArtifactArrow.SetActive(false);
			iTween.MoveTo(mArtBrakeButton, iTween.Hash("position", POS_BUTTON_BRAKE_ON, "isLocal", true, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutQuad));
			iTween.MoveTo(mLabelDepth.gameObject, iTween.Hash("position", POS_LABEL_DEPTH_ON, "isLocal", true, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutQuad));
			iTween.MoveTo(mLabelDepthBest.gameObject, iTween.Hash("position", POS_LABEL_BEST_ON, "isLocal", true, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutQuad));

		}else{
			mTutorialIsShowing = true;
			devTrace("  next step requires : " + mTutorialCurrentStep.WhatAdvancesToNextStep);
			// A paused step stops the in-play update and sets the time scale to 0; an unpaused
			// step runs at normal speed.
			mIsPaused = mTutorialCurrentStep.GamePaused;

			// Tweens started here use ignoretimescale so the UI still moves when the time scale is
			// 0.
			OnChangeTimeScale(mIsPaused ? 0 : 1f);

			mTimeUntilNextTutorialStep = -1;
			
			mButtonBrakeTop.SetActive(false);
			mButtonBrakeBottom.SetActive(false);
			mButtonFullScreenTap.SetActive(true);
			mButtonArtifactScroll.SetActive(false);
			mButtonArtifactArrow.SetActive(false);
			// Tap steps are advanced by CheckForTapUpdate and Duration steps by Update's real-time
			// countdown; Speed and depth steps need no setup here, since UpdateTutorialStatus
			// polls them.
			switch(mTutorialCurrentStep.WhatAdvancesToNextStep){
			case TutorialStep.Trigger.Tap:
				mTimeUntilPromptToTouch = DURATION_TAP_PROMPT;
				break;
			case TutorialStep.Trigger.Duration:
				mTimeUntilNextTutorialStep = mTutorialCurrentStep.ValueForTrigger;
				break;
			case TutorialStep.Trigger.Speed:
				break;
			case TutorialStep.Trigger.DepthGoingDown:
				break;
			case TutorialStep.Trigger.DepthGoingUp:
				break;
			}
		}
	}

	/// <summary>
	/// Polled from the unpaused in-play update; it advances the step once its depth or speed
	/// condition holds.
	/// </summary>
	void UpdateTutorialStatus(){
		if (mTutorialIsShowing){
			if (mTutorialCurrentStep != null){
				if (mTutorialCurrentStep.WhatAdvancesToNextStep == TutorialStep.Trigger.DepthGoingDown){
					if (mElevDepthCurrent >= mTutorialCurrentStep.ValueForTrigger){
						ShowNextTutorialStep();
					}
				}else if (mTutorialCurrentStep.WhatAdvancesToNextStep == TutorialStep.Trigger.DepthGoingUp){
					if (mElevDepthCurrent <= mTutorialCurrentStep.ValueForTrigger){
						ShowNextTutorialStep();
					}
				}else if (mTutorialCurrentStep.WhatAdvancesToNextStep == TutorialStep.Trigger.Speed){
					// Exact equality works when the trigger value is one the clamps write exactly,
					// such as 0.
					if (mElevSpeedCurrent == mTutorialCurrentStep.ValueForTrigger){
						ShowNextTutorialStep();
					}
				}
			}
		}
		
	}

	/// <summary>
	/// Tracks the fuse display state so setTimerDownVisible acts only on a change; updateTimer also
	/// uses it to decide whether the fuse burns.
	/// </summary>
	bool mTimerDownVisible = false;
	/// <summary>
	/// Real-time stamp from the previous Update, used for deltaTime while the time scale is not 1.
	/// </summary>
	float mTimeLastRealTime;
	/// <summary>
	/// Acts only on a change. Showing computes a fresh fuse of sqrt(tunnel depth) times a
	/// multiplier, and both shown and hidden states update the display and the explosive on the
	/// elevator.
	/// </summary>
	void setTimerDownVisible(bool _isVisible){
		if (_isVisible != mTimerDownVisible){
			mTimerDownVisible = _isVisible;
			if (mTimerDownVisible){

				// Example: depth 33.3 gives a blend of 0.333, a multiplier of 1.1 - 0.05 = 1.05
				// and a fuse of 5.77 * 1.05, about 6.06 s.
				float _timeLimitBlend = mTunnelDepth / DURATION_FUSE_DEPTH_FOR_LONG_GAME;
				_timeLimitBlend = Mathf.Max(0f, Mathf.Min(1f, _timeLimitBlend));
				float _durationMultiplier = DURATION_FUSE_RATIO_BEGINNING + _timeLimitBlend * (DURATION_FUSE_RATIO_LONG_GAME - DURATION_FUSE_RATIO_BEGINNING);
				mTimerDownTotal = Mathf.Sqrt(mTunnelDepth) * _durationMultiplier;
				mTimerDownRemaining = mTimerDownTotal;
				mArtTimerGoingDown.SetTimerPercent(mTimerDownRemaining, mTimerDownTotal);
			}
			// The fuse display and the explosive on the elevator are always shown or hidden
			// together.
			mArtTimerGoingDown.gameObject.SetActive(mTimerDownVisible);
			mArtElevator.setVisibleOfExplosive(mTimerDownVisible);
		}
	}

	/// <summary>
	/// Burns the fuse while it is visible and ends the run when it runs out; separately counts down
	/// the placed bomb and detonates it.
	/// </summary>
	void updateTimer(){
		if (mTimerDownVisible){
			mTimerDownRemaining -= Time.deltaTime;
			mArtTimerGoingDown.SetTimerPercent(mTimerDownRemaining, mTimerDownTotal);
			if (mTimerDownRemaining <= 0){
				OnElevatorExplodeGoingDown();
			}
		}

		// The bomb countdown runs whether or not the fuse is visible; after a drop only this one
		// is active.
		if (mExplosivePlaced){
			mTimeUntilBoom -= Time.deltaTime;
			if (mTimeUntilBoom <= 0){
				DetonateExplosive();
			}
		}
	}

	/// <summary>
	/// Word pools for depth feedback, filled on first use, with each pick removed so words do not
	/// repeat until a pool is used up and refilled.
	/// </summary>
	private List<string> mFeedbackPerfect = new List<string>();
	private List<string> mFeedbackOver40 = new List<string>();
	private List<string> mFeedbackOver20 = new List<string>();
	private List<string> mFeedbackOver18 = new List<string>();
	private List<string> mFeedbackOver14 = new List<string>();
	private List<string> mFeedbackOver10 = new List<string>();
	private List<string> mFeedbackOver5 = new List<string>();
	private List<string> mFeedbackOver0 = new List<string>();
	private List<string> mFeedbackNothing = new List<string>();

	/// <summary>
	/// Picks a pool from the share and depth of a blast and spawns a label with a random word and
	/// the depth gained in readout units; nothing is shown during the tutorial.
	/// </summary>
	void showFeedbackDown(float _depth, float _percent){
		if (!mTutorialIsShowing){
			// A pool is refilled whenever it is empty, which also happens after its last word was
			// drawn.
			if (mFeedbackPerfect.Count == 0){
				mFeedbackPerfect.Add("PERFECT");
				mFeedbackPerfect.Add("AMAZING");
				mFeedbackPerfect.Add("AWESOME");
				mFeedbackPerfect.Add("EXCELLENT");
				mFeedbackPerfect.Add("FANTASTIC");
				mFeedbackPerfect.Add("JACKPOT");
				mFeedbackPerfect.Add("DANGER ZONE");
			}
			if (mFeedbackOver40.Count == 0){
				mFeedbackOver40.Add("JUBILANT");
				mFeedbackOver40.Add("MAGIC!");
				mFeedbackOver40.Add("NOBLE");
				mFeedbackOver40.Add("TAKE A BOW");
				mFeedbackOver40.Add("RADIANT");
				mFeedbackOver40.Add("CHAMPION");
				mFeedbackOver40.Add("HOLY CRAP");
			}
			if (mFeedbackOver20.Count == 0){
				mFeedbackOver20.Add("SO MINING");
				mFeedbackOver20.Add("GREAT");
				mFeedbackOver20.Add("PRIMO");
				mFeedbackOver20.Add("PARAMOUNT");
				mFeedbackOver20.Add("TRANCENDENT");
				mFeedbackOver20.Add("RAPTUROUS");
				mFeedbackOver20.Add("EXCEPTIONAL");
			}
			if (mFeedbackOver18.Count == 0){
				mFeedbackOver18.Add("GOOD-ISH");
				mFeedbackOver18.Add("REFRESHING");
				mFeedbackOver18.Add("NICE");
				mFeedbackOver18.Add("GOOD");
				mFeedbackOver18.Add("UNRIVALED");
			}
			if (mFeedbackOver14.Count == 0){
				mFeedbackOver14.Add("RESPECTABLE");
				mFeedbackOver14.Add("GETTING THERE");
				mFeedbackOver14.Add("NOT BAD");
				mFeedbackOver14.Add("MODEST");
				mFeedbackOver14.Add("ADEQUATE");
			}
			if (mFeedbackOver10.Count == 0){
				mFeedbackOver10.Add("DECENT");
				mFeedbackOver10.Add("MODERATE");
				mFeedbackOver10.Add("AVERAGE");
				mFeedbackOver10.Add("PASSABLE");
			}
			if (mFeedbackOver5.Count == 0){
				mFeedbackOver5.Add("HIGHLY AVERAGE");
				mFeedbackOver5.Add("MEDIOCRE");
				mFeedbackOver5.Add("MEH");
			}
			if (mFeedbackOver0.Count == 0){
				mFeedbackOver0.Add("ABYSMAL");
				mFeedbackOver0.Add("ATROCIOUS");
				mFeedbackOver0.Add("BLAH");
				mFeedbackOver0.Add("SHOCKING");
				mFeedbackOver0.Add("UNFORTUNATE");
				mFeedbackOver0.Add("HEINOUS");
				mFeedbackOver0.Add("SAD");
				mFeedbackOver0.Add("DISSATISFACTORY");
				mFeedbackOver0.Add("<SIGH>");
			}
			if (mFeedbackNothing.Count == 0){
				mFeedbackNothing.Add("EVEN TRYING?");
				mFeedbackNothing.Add("WTF?");
				mFeedbackNothing.Add("JUST STOP");
				mFeedbackNothing.Add("PATHETIC");
				mFeedbackNothing.Add("TERRIBLE");
				mFeedbackNothing.Add("OFFENSIVE");
				mFeedbackNothing.Add("DRIVEL");
				mFeedbackNothing.Add("NAUSEATING");
				mFeedbackNothing.Add("<FACE PALM>");
				mFeedbackNothing.Add("FAIL");
				mFeedbackNothing.Add("GIVE UP");
			}

			GameObject _goLabel = (GameObject) Instantiate(mPrefabFeedbackLabel);
			_goLabel.transform.parent = mFeedbackHolder.transform;
			_goLabel.transform.localPosition = new Vector3(0, -150, 0);
			_goLabel.transform.localScale = new Vector3(1, 1, 1);
			string _label1 = string.Empty;
			List<string> _aryToPick = mFeedbackNothing;
			// A share above 0.98 wins first; after that the depth in world units picks the pool,
			// e.g. 2.5 selects the over-0 pool.
			if (_percent > 0.98f){
				_aryToPick = mFeedbackPerfect;
			}else if (_depth > 40){
				_aryToPick = mFeedbackOver40;
			}else if (_depth > 20){
				_aryToPick = mFeedbackOver20;
			}else if (_depth > 18){
				_aryToPick = mFeedbackOver18;
			}else if (_depth > 14){
				_aryToPick = mFeedbackOver14;
			}else if (_depth > 10){
				_aryToPick = mFeedbackOver10;
			}else if (_depth > 5){
				_aryToPick = mFeedbackOver5;
			}else if (_depth > 0){
				_aryToPick = mFeedbackOver0;
			}else{
				_aryToPick = mFeedbackNothing;
			}
			// Picks a random index and removes that word from its pool.
			int _index = Mathf.FloorToInt(UnityEngine.Random.value * _aryToPick.Count);
			_label1 = _aryToPick[_index];
			_aryToPick.RemoveAt(_index);
			// The second line shows the gain in readout units, e.g. 2.5 gives "+8" (RoundToInt of
			// 7.5).
			string _label2 = "+" + Mathf.RoundToInt(_depth * DEPTH_TO_READOUT_RATIO).ToString();
			_goLabel.GetComponent<FeedbackLabelAnim>().StartFeedback(_label1, _label2);
		}
	}


	/// <summary>
	/// Spawns a pickup label naming the bomb at the top turnaround; a small bomb gets a label with
	/// both lines empty.
	/// </summary>
	void showFeedbackUp(){
		if (!mTutorialIsShowing){

			GameObject _goLabel = (GameObject) Instantiate(mPrefabFeedbackLabel);
			_goLabel.transform.parent = mFeedbackHolder.transform;
			_goLabel.transform.localPosition = new Vector3(0, -130f, 0);
			_goLabel.transform.localScale = new Vector3(1, 1, 1);
			string _label1 = string.Empty;
			string _label2 = string.Empty;

			float _randFeedback = UnityEngine.Random.value;
			// Big and medium bombs each pick one of two headlines on a coin flip.
			if (mBoomPowerCurrent == BOOM_POWER_BIG){
				if (_randFeedback < 0.5f){
					_label1 = "PERFECT BREAK!";
				}else{
					_label1 = "NICE STOP";
				}
				_label2 = "MEGA BOMB";
			}else if (mBoomPowerCurrent == BOOM_POWER_MED){
				if (_randFeedback < 0.5f){
					_label1 = "MAKING GOOD TIME";
				}else{
					_label1 = "NICE SPEED";
				}
				_label2 = "LARGE BOMB";
			}else{
				_label1 = string.Empty;
				_label2 = string.Empty;
			}
			_goLabel.GetComponent<FeedbackLabelAnim>().StartFeedback(_label1, _label2);
		}	
	}


	/// <summary>
	/// Switches to full-screen tap mode: the brake and artifact-scroll buttons are disabled and the
	/// depth labels and brake art slide off. With _showUI the mute button slides in, plus the
	/// artifact button once a best depth exists; without it both slide off.
	/// </summary>
	void enableFullButtonTap(bool _showUI){
		mButtonBrakeTop.SetActive(false);
		mButtonBrakeBottom.SetActive(false);
		mButtonFullScreenTap.SetActive(true);
		mButtonArtifactScroll.SetActive(false);
		mButtonArtifactArrow.SetActive(false);

		iTween.MoveTo(mLabelDepthBest.gameObject, iTween.Hash("position", POS_LABEL_BEST_OFF, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));
		iTween.MoveTo(mLabelDepth.gameObject, iTween.Hash("position", POS_LABEL_DEPTH_OFF, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));
		iTween.MoveTo(mArtBrakeButton, iTween.Hash("position", POS_BUTTON_BRAKE_OFF, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));
		iTween.MoveTo(mButtonArtifactClose, iTween.Hash("position", POS_ARTIFACT_BUTTON_OFF, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));

		// The artifact button appears only after at least one scored run.
		if (_showUI){
			iTween.MoveTo(mButtonMute, iTween.Hash("position", POS_AUDIO_BUTTON_ON, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
			if (mStatMaxTunnelDepth > 0){
				iTween.MoveTo(mButtonArtifactOpen, iTween.Hash("position", POS_ARTIFACT_BUTTON_ON, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
			}
		}else{
			iTween.MoveTo(mButtonMute, iTween.Hash("position", POS_AUDIO_BUTTON_OFF, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));
			iTween.MoveTo(mButtonArtifactOpen, iTween.Hash("position", POS_ARTIFACT_BUTTON_OFF, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));
		}
	}
	/// <summary>
	/// Turns off every tap and brake button and slides the labels and brake art off; when time is
	/// stopped the tweens ignore the time scale so they still play.
	/// </summary>
	void hideFullButtonTap(){
		mButtonBrakeTop.SetActive(false);
		mButtonBrakeBottom.SetActive(false);
		mButtonFullScreenTap.SetActive(false);
		mButtonArtifactScroll.SetActive(false);
		mButtonArtifactArrow.SetActive(false);
		// Reached during StartTutorial after a paused first step has set the time scale to 0.
		if (Time.timeScale == 0){
			// ... so that the hide still appears when time is stopped ....
			iTween.MoveTo(mButtonMute, iTween.Hash("position", POS_AUDIO_BUTTON_OFF, "isLocal", true, "time", 0.25f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInQuad));
			iTween.MoveTo(mButtonArtifactOpen, iTween.Hash("position", POS_ARTIFACT_BUTTON_OFF, "isLocal", true, "time", 0.25f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInQuad));
			iTween.MoveTo(mButtonArtifactClose, iTween.Hash("position", POS_ARTIFACT_BUTTON_OFF, "isLocal", true, "time", 0.25f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInQuad));
			iTween.MoveTo(mLabelDepth.gameObject, iTween.Hash("position", POS_LABEL_DEPTH_OFF, "isLocal", true, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutQuad));
			iTween.MoveTo(mLabelDepthBest.gameObject, iTween.Hash("position", POS_LABEL_BEST_OFF, "isLocal", true, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutQuad));
			iTween.MoveTo(mArtBrakeButton, iTween.Hash("position", POS_BUTTON_BRAKE_OFF, "isLocal", true, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutQuad));
		}else{
			iTween.MoveTo(mButtonMute, iTween.Hash("position", POS_AUDIO_BUTTON_ON, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
			iTween.MoveTo(mLabelDepth.gameObject, iTween.Hash("position", POS_LABEL_DEPTH_OFF, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));
			iTween.MoveTo(mLabelDepthBest.gameObject, iTween.Hash("position", POS_LABEL_BEST_OFF, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));
			if (mStatMaxTunnelDepth > 0){
				iTween.MoveTo(mButtonArtifactOpen, iTween.Hash("position", POS_ARTIFACT_BUTTON_ON, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
			}
			iTween.MoveTo(mButtonArtifactClose, iTween.Hash("position", POS_ARTIFACT_BUTTON_OFF, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));
			iTween.MoveTo(mArtBrakeButton, iTween.Hash("position", POS_BUTTON_BRAKE_OFF, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));
		}
	}

	/// <summary>
	/// Switches from tap mode to play mode: the brake buttons are on, the menu buttons slide off
	/// and the depth labels and brake art slide in.
	/// </summary>
	void enableGamePlayButtons(){
		mButtonBrakeTop.SetActive(true);
		mButtonBrakeBottom.SetActive(true);
		mButtonFullScreenTap.SetActive(false);
		mButtonArtifactScroll.SetActive(false);
		mButtonArtifactArrow.SetActive(false);

		iTween.MoveTo(mButtonMute, iTween.Hash("position", POS_AUDIO_BUTTON_OFF, "isLocal", true, "time", 0.25f, "easetype", iTween.EaseType.easeInQuad));
		iTween.MoveTo(mButtonArtifactOpen, iTween.Hash("position", POS_ARTIFACT_BUTTON_OFF, "isLocal", true, "time", 0.25f, "easetype", iTween.EaseType.easeInQuad));
		iTween.MoveTo(mButtonArtifactClose, iTween.Hash("position", POS_ARTIFACT_BUTTON_OFF, "isLocal", true, "time", 0.25f, "easetype", iTween.EaseType.easeInQuad));
		iTween.MoveTo(mLabelDepth.gameObject, iTween.Hash("position", POS_LABEL_DEPTH_ON, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.MoveTo(mLabelDepthBest.gameObject, iTween.Hash("position", POS_LABEL_BEST_ON, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.MoveTo(mArtBrakeButton, iTween.Hash("position", POS_BUTTON_BRAKE_ON, "isLocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
	}


	/// <summary>
	/// Flips sound-effect and music mute together, swaps the button art and logs the change; taps
	/// during an ad are ignored.
	/// </summary>
	public void OnToggleMute(){
		if (!AdManager.AdIsDisplayed){
			SoundController.IsMuteSfx = !SoundController.IsMuteSfx;
			// Music mute always follows the new sound-effect state, so the two cannot differ after
			// a toggle.
			SoundController.IsMuteMusic = SoundController.IsMuteSfx;
			if (SoundController.IsMuteSfx){
				mButtonMute.GetComponent<UITexture>().mainTexture = mArtSoundIsOff;
				AnalyticsManager.TrackEvent(AnalyticsManager.EventID.Mute_Sounds);
			}else{
				mButtonMute.GetComponent<UITexture>().mainTexture = mArtSoundIsOn;
				AnalyticsManager.TrackEvent(AnalyticsManager.EventID.Unmute_Sounds);
			}
		}
	}

	/// <summary>
	/// UI callback for the full-screen tap button; it takes the same path as Space outside play.
	/// </summary>
	public void OnTapToContinue(){
		CheckForTapUpdate();
	}

	/// <summary>
	/// Whether the artifact panel is out; toggled only in button mode.
	/// </summary>
	private bool mArtifactCollectionIsVisible = false;
	public void OnTapArtifactButton(){
		if (!AdManager.AdIsDisplayed){
			// Works only in tap mode, never during a run.
			if (mInButtonMode){
				mArtifactCollectionIsVisible = !mArtifactCollectionIsVisible;
				if (mArtifactCollectionIsVisible){
					
					AnalyticsManager.TrackEvent(AnalyticsManager.EventID.ViewStats);
					
					mArtArtifactCollection.DrawUpdatedState();
					// show artiffact collection prompt, and playfield for dust off
					iTween.MoveTo(mButtonMute, iTween.Hash("position", POS_AUDIO_BUTTON_OFF, "isLocal", true, "time", 0.25f, "easetype", iTween.EaseType.easeOutQuad));
					iTween.MoveTo(mArtArtifactCollection.gameObject, iTween.Hash("position", POS_ARTIFACT_COLLECTION_ON, "time", 0.5f, "islocal", true));
					iTween.MoveTo(UIManager.Instance.mGameOverPanel, iTween.Hash("position", UIManager.POS_GAME_OVER_OFF, "time", 0.5f, "islocal", true));
					iTween.MoveTo(mButtonArtifactOpen, iTween.Hash("position", POS_ARTIFACT_BUTTON_OFF, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
					iTween.MoveTo(mButtonArtifactClose, iTween.Hash("position", POS_ARTIFACT_BUTTON_ON, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
				}else{
					// hide artifact collection prompt
					iTween.MoveTo(mButtonMute, iTween.Hash("position", POS_AUDIO_BUTTON_ON, "isLocal", true, "time", 0.25f, "easetype", iTween.EaseType.easeInQuad));
					iTween.MoveTo(mArtArtifactCollection.gameObject, iTween.Hash("position", POS_ARTIFACT_COLLECTION_OFF, "time", 0.5f, "islocal", true));
					if (mHasPlayedOnce){
						iTween.MoveTo(UIManager.Instance.mGameOverPanel, iTween.Hash("position", UIManager.POS_GAME_OVER_ON, "time", 0.5f, "islocal", true));
					}
					iTween.MoveTo(mButtonArtifactOpen, iTween.Hash("position", POS_ARTIFACT_BUTTON_ON, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
					iTween.MoveTo(mButtonArtifactClose, iTween.Hash("position", POS_ARTIFACT_BUTTON_OFF, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
				}
				// While the panel is open, its arrow and scroll buttons replace the full-screen
				// tap, so a stray tap cannot start a run.
				mButtonArtifactArrow.SetActive(mArtifactCollectionIsVisible);
				mButtonArtifactScroll.SetActive(mArtifactCollectionIsVisible);
				mButtonFullScreenTap.SetActive(!mArtifactCollectionIsVisible);
			}
		}
	}

	/// <summary>
	/// The top button drives mBrakeButtonDownPressed and the bottom button drives
	/// mBrakeButtonUpPressed; updateElevatorSpeed ORs them, so either brakes in both directions.
	/// </summary>
	private bool mBrakeButtonUpPressed = false;
	private bool mBrakeButtonDownPressed = false;
	/// <summary>
	/// In toggle mode each press flips the flag; otherwise press sets it and release clears it.
	/// </summary>
	public void OnBrakeTopDown(){
		if (OPTION_TOGGLE_BRAKE){
			mBrakeButtonDownPressed = !mBrakeButtonDownPressed; 
		}else{
			mBrakeButtonDownPressed = true;
		}
	}
	/// <summary>
	/// Release matters only in hold mode; in toggle mode the latched state stays.
	/// </summary>
	public void OnBrakeTopUp(){
		if (!OPTION_TOGGLE_BRAKE){
			mBrakeButtonDownPressed = false;
		}
	}
	public void OnBrakeBottomDown(){
		if (OPTION_TOGGLE_BRAKE){
			mBrakeButtonUpPressed = !mBrakeButtonUpPressed;
		}else{
			mBrakeButtonUpPressed = true;
		}
	}
	public void OnBrakeBottomUp(){
		if (!OPTION_TOGGLE_BRAKE){
			mBrakeButtonUpPressed = false;
		}
	}

	/// <summary>
	/// Wipes PlayerPrefs and reloads every stat, flag and counter from the now empty store, so each
	/// takes its default.
	/// </summary>
	public void OnClearSavedData(){ devTrace("Gameplay.OnClearSavedData()");
		// The version key is removed too and not rewritten here, so the next Awake finds no
		// version and clears once more.
		PlayerPrefs.DeleteAll();

		mStatMaxTunnelDepth = PlayerPrefs.GetInt(KEY_FOR_MAX_TUNNEL_DEPTH, 0);
		mStatMaxHeight = PlayerPrefs.GetInt(KEY_FOR_MAX_HEIGHT, 0);
		mStatMaxUnlockDepth = PlayerPrefs.GetFloat(KEY_FOR_MAX_UNLOCKED_DEPTH, 0f);

		mTutorialIsShowing = false;
		mTutorialNeedToShow = PlayerPrefs.GetInt(KEY_FOR_SEEN_TUTORIAL, 0) != 1;	// it's false if it HAS been seen
		mTutorialNeedToShow = mTutorialNeedToShow && OPTION_SHOW_TUTORIAL;	// both have to be true, or it's not shown

		mTimesUntilRemediateBottom = TIMES_TO_REPEAT_UNTIL_REMEDIATE_BOTTOM;
		mTimesUntilRemediateTop = TIMES_TO_REPEAT_UNTIL_REMEDIATE_TOP;
		mTimesUntilRemediateFuse = TIMES_TO_REPEAT_UNTIL_REMEDIATE_FUSE;
		// the fuse remedial comes sooner while it has been seen less often
		if (PlayerPrefs.GetInt(KEY_FOR_SEEN_FUSE_REMEDIAL, 0) == 1){
			mTimesUntilRemediateFuse = 3;
		}else if (PlayerPrefs.GetInt(KEY_FOR_SEEN_FUSE_REMEDIAL, 0) == 0){
			mTimesUntilRemediateFuse = 1;
		}

		mStatMinersKilled = PlayerPrefs.GetInt(KEY_FOR_MINERS_KILLED, 0);
		mStatMinersKilledTop = PlayerPrefs.GetInt(KEY_FOR_MINERS_KILLED_TOP, 0);
		mStatMinersKilledBottom = PlayerPrefs.GetInt(KEY_FOR_MINERS_KILLED_BOTTOM, 0);
		mStatMinersKilledFuse = PlayerPrefs.GetInt(KEY_FOR_MINERS_KILLED_FUSE, 0);
		mStatBombPickup = PlayerPrefs.GetInt(KEY_FOR_BOMB_PICKUP, 0);
		mStatBombPickupSmall = PlayerPrefs.GetInt(KEY_FOR_BOMB_PICKUP_SMALL, 0);
		mStatBombPickupMed = PlayerPrefs.GetInt(KEY_FOR_BOMB_PICKUP_MED, 0);
		mStatBombPickupLarge = PlayerPrefs.GetInt(KEY_FOR_BOMB_PICKUP_LARGE, 0);
		mStatBombExploded = PlayerPrefs.GetInt(KEY_FOR_BOMB_EXPLOSION, 0);
		mStatBombExplodedSmall = PlayerPrefs.GetInt(KEY_FOR_BOMB_EXPLOSION_SMALL, 0);
		mStatBombExplodedMed = PlayerPrefs.GetInt(KEY_FOR_BOMB_EXPLOSION_MED, 0);
		mStatBombExplodedLarge = PlayerPrefs.GetInt(KEY_FOR_BOMB_EXPLOSION_LARGE, 0);

		// The list is emptied instead of reparsed, since the stored string is now empty.
		mStatDataArtifactsUnlocked = PlayerPrefs.GetString(KEY_FOR_UNLOCKED_ARTIFACTS, string.Empty);
		if (mStatArtifactsUnlocked == null){
			mStatArtifactsUnlocked = new List<int>();
		}

		mStatArtifactsUnlocked.Clear();

		// Asks the display to rebuild its list before the manager recomputes unlocked artifacts
		// from the empty set.
		ArtifactAndStatsDisplay.NEED_TO_RECREATE_LIST = true;
		GroundAndArtifactManager.Instance.DeterminePriorPlayUnlockedArtifacts();
	}

	/// <summary>
	/// Logging helper used across the class; it prints only when SHOW_TRACES is true.
	/// </summary>
	private static void devTrace(string _stringToTrace){
		if (SHOW_TRACES){
			Debug.Log(_stringToTrace);
		}
	}
}
