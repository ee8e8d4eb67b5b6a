// The start: plays the host's part. It builds the game's three levels in code, as the engine would load
// them from scene files, with blank art, and registers them with the stand-in engine in build order.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Every level builder follows the same pattern. It starts a fresh sRoots list, creates its
/// top-level objects with Root, adds and wires their components, then calls ActivateRoots. All
/// fields and references are therefore set before any root is switched on.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// These sizes set the screen and the UI anchors at ±240 and ±360. The full-screen buttons use
	/// them too, as 480 by 720 boxes.
	/// </summary>
	public const int ScreenWidth = 480, ScreenHeight = 720;
	/// <summary>
	/// Child copies its parent's layer when it creates an object, so every object made under UI
	/// Root gets this layer. The gameplay camera's mask ~(1 &lt;&lt; 5) shows every layer but this
	/// one, and the UI camera's mask 1 &lt;&lt; 5 (that is, 32) shows only this one.
	/// </summary>
	const int LayerUI = 5;

	/// <summary>The UI of the game level and the camera that shows it, read by `show`.</summary>
	public static GameObject UIRoot;
	/// <summary>
	/// UIRoot and UICamera are set only by GameScene, so Session.Show reports "no UI" until that
	/// level has been built.
	/// </summary>
	public static Camera UICamera;

	/// <summary>
	/// These are the top-level objects of the level now being built, in creation order. Each
	/// builder replaces the list, so ActivateRoots switches on only the current level's roots.
	/// </summary>
	static List<GameObject> sRoots;

	/// <summary>
	/// The screen size is set before the levels are registered. Indices 0 to 2 are the build order,
	/// and the builder delegates run only when their level loads.
	/// </summary>
	public static void Register()
	{
		Engine.SetScreen(ScreenWidth, ScreenHeight);
		Engine.RegisterLevel(0, "Preloader", Preloader);
		Engine.RegisterLevel(1, "RemoteLoading", RemoteLoading);
		Engine.RegisterLevel(2, "GameScene", GameScene);
	}

	// ----- building blocks: objects are made inactive, wired, then activated in the order made -----

	static GameObject Root(string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		// The root is switched off before any component is added, so nothing on it is live until
		// ActivateRoots turns it on.
		go.SetActive(false);
		go.transform.localPosition = new Vector3(x, y, z);
		// Only objects made through Root join sRoots. The Prefabs holder is made with new
		// GameObject instead, so it never does.
		sRoots.Add(go);
		return go;
	}

	static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		// The parent is set first, so the position, scale and rotation below are relative to it.
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		// Scale and rotation are reset after parenting, so the child's local transform is identity
		// whatever its parent's scale. Under UI Root's 2/720 scale, a child still has a local
		// scale of 1.
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.identity;
		// The layer is copied once, here. A later change to the parent's layer does not reach
		// children that already exist.
		go.layer = parent.layer;
		// A child made inactive stays off even when its root is activated, until something calls
		// SetActive(true) on it.
		if (!active) go.SetActive(false);
		return go;
	}

	static void ActivateRoots()
	{
		// Roots wake in the order Root was called. GameScene depends on this when it creates the
		// cameras first and Gameplay before GroundAndArtifactManager.
		foreach (GameObject go in sRoots) go.SetActive(true);
	}

	/// <summary>
	/// The art child always sits at z 0 under its parent.
	/// </summary>
	static SpriteRenderer Art(GameObject parent, string name, float x = 0, float y = 0, bool active = true) =>
		Child(parent, name, x, y, 0, active).AddComponent<SpriteRenderer>();

	static GameObject Body(GameObject go)
	{
		// A kinematic body skips gravity in Rigidbody2D.Step and moves only by its velocity. Its
		// velocity starts at zero, so it stays put until something sets a velocity or clears
		// isKinematic.
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		return go;
	}

	static GameObject Sprite(GameObject parent, string name, float x, float y, bool active = true)
	{
		GameObject go = Child(parent, name, x, y, 0, active);
		go.AddComponent<UISprite>();
		return go;
	}

	static UILabel Label(GameObject parent, string name, string text, float x, float y, bool active = true)
	{
		UILabel label = Child(parent, name, x, y, 0, active).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>A UI button: a box the UI camera's handlers find by raycast. A larger z lies further back.</summary>
	static GameObject Button(GameObject parent, string name, float x, float y, float width, float height, float z = 0, bool active = true)
	{
		GameObject go = Child(parent, name, x, y, z, active);
		// The box is width by height in the parent's units, with a depth of 1. Physics.Raycast
		// keeps the hit with the smallest entry distance. The UI camera looks along +z, so where
		// two live buttons overlap, the one with the smaller z wins.
		go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
		return go;
	}

	static void Tap(GameObject button, GameObject target, string function)
	{
		// The button only stores which object and which function name a tap goes to.
		UIButtonTapMessageProxy proxy = button.AddComponent<UIButtonTapMessageProxy>();
		proxy.mTarget = target;
		proxy.mFunctionName = function;
	}

	static void Hold(GameObject button, GameObject target, string down, string up)
	{
		// Press and release are each tied to their own function name on the same target.
		UIButtonTapHoldReleaseMessageProxy proxy = button.AddComponent<UIButtonTapHoldReleaseMessageProxy>();
		proxy.target = target;
		proxy.OnMouseDownFunction = down;
		proxy.OnMouseUpFunction = up;
	}

	static void Animate(GameObject go, float length, float eventTime, string eventFunction)
	{
		// The clip holds a single event. Animation starts it when the object is enabled and sends
		// eventFunction by SendMessage on the tick that passes eventTime. In Preloader, a 1.5 s
		// clip with its event at 1.5 s sends StartGame on the same tick that playback ends.
		AnimationClip clip = new AnimationClip { length = length };
		clip.events.Add(new AnimationEvent { time = eventTime, functionName = eventFunction });
		go.AddComponent<Animation>().clip = clip;
	}

	/// <summary>
	/// Each step's text label is an inactive child of the holder at y 200. The label is named after
	/// its trigger, so the two Speed steps share one name. The background object is shared by all
	/// the steps that are given it.
	/// </summary>
	static TutorialStep Step(GameObject holder, GameObject background, string text, TutorialStep.Trigger trigger, float value, bool paused, bool brake) =>
		new TutorialStep
		{
			ArtCopy = Label(holder, "Tutorial " + trigger, text, 0, 200, false).gameObject,
			ArtBackground = background,
			WhatAdvancesToNextStep = trigger,
			ValueForTrigger = value,
			GamePaused = paused,
			BrakeApplied = brake,
		};

	// ----- level 0: the camera, a black cover and the intro animation -----

	static void Preloader()
	{
		// Level 0 makes a single root. The camera, its black cover and the intro clip all live on
		// it, so they wake together.
		sRoots = new List<GameObject>();
		GameObject cam = Root("Main Camera", 0, 0, -10);
		cam.tag = "MainCamera";
		GameplayPreloader preloader = cam.AddComponent<GameplayPreloader>();
		preloader.mMainCamera = cam.AddComponent<Camera>();
		preloader.mBlackCover = Art(cam, "BlackCover", 0, 0).gameObject;
		// The StartGame event is sent by SendMessage to the camera object, so
		// AnimationCallback_preloader receives it even though it is added after the clip.
		Animate(cam, 1.5f, 1.5f, "StartGame");
		cam.AddComponent<AnimationCallback_preloader>();
		ActivateRoots();
	}

	// ----- level 1: fetches the remote settings, then loads GameScene -----

	static void RemoteLoading()
	{
		sRoots = new List<GameObject>();
		// Level 1 makes only the loading manager, activated on its own.
		Root("RemoteLoadingManager").AddComponent<RemoteLoadingManager>();
		ActivateRoots();
	}

	// ----- level 2: the game -----

	static void GameScene()
	{
		// This list collects GameScene's roots for ActivateRoots at the end.
		sRoots = new List<GameObject>();

		// --- cameras first, so the sound controller finds a listener when Gameplay wakes
		GameObject mainCam = Root("Main Camera", 0, 29, -10);
		mainCam.tag = "MainCamera";
		Camera gameplayCamera = mainCam.AddComponent<Camera>();
		// The gameplay camera hides the UI layer, so the UI is seen only through the UI camera.
		gameplayCamera.cullingMask = ~(1 << LayerUI);
		mainCam.AddComponent<AudioListener>();

		// The UI root scales screen pixels to world units; its anchors sit at the screen's corners.
		UIRoot = Root("UI Root");
		UIRoot.layer = LayerUI;
		// With this scale, the screen's half-height of 360 units becomes one world unit. The
		// top-right anchor at (240, 360) lands at (0.667, 1) in world units. A UI camera with
		// orthographicSize 1 then maps it to the screen's corner (480, 720).
		UIRoot.transform.localScale = Vector3.one * (2f / ScreenHeight);
		// At local z -1000, about -2.78 in world units, the UI camera sits in front of every UI
		// object at z 0 or more. Its rays run toward larger z.
		GameObject uiCam = Child(UIRoot, "UI Camera", 0, 0, -1000);
		UICamera = uiCam.AddComponent<Camera>();
		UICamera.cullingMask = 1 << LayerUI;
		uiCam.AddComponent<UICameraTapHandler>();
		uiCam.AddComponent<UICameraTapHoldReleaseHandler>();
		GameObject topLeft = Child(UIRoot, "Anchor TopLeft", -ScreenWidth / 2f, ScreenHeight / 2f);
		GameObject topRight = Child(UIRoot, "Anchor TopRight", ScreenWidth / 2f, ScreenHeight / 2f);
		GameObject bottomLeft = Child(UIRoot, "Anchor BottomLeft", -ScreenWidth / 2f, -ScreenHeight / 2f);
		GameObject bottomRight = Child(UIRoot, "Anchor BottomRight", ScreenWidth / 2f, -ScreenHeight / 2f);
		GameObject center = Child(UIRoot, "Anchor Center");

		// --- Gameplay wakes before GroundAndArtifactManager, which reads Gameplay.Instance
		GameObject gameplayGo = Root("Gameplay");
		Gameplay gameplay = gameplayGo.AddComponent<Gameplay>();
		// playOnAwake stays true, so AudioSource.OnEngineEnable starts this loop when the object
		// is enabled, if a clip was loaded.
		AudioSource brakeLoop = gameplayGo.AddComponent<AudioSource>();
		brakeLoop.clip = Resources.Load<AudioClip>("Sounds/brake_noise");
		brakeLoop.loop = true;
		GroundAndArtifactManager groundManager = Root("GroundAndArtifactManager").AddComponent<GroundAndArtifactManager>();
		TutorialManager tutorial = Root("TutorialManager").AddComponent<TutorialManager>();
		UIManager uiManager = Root("UIManager").AddComponent<UIManager>();
		CameraManager cameraManager = Root("CameraManager").AddComponent<CameraManager>();
		GameObject analytics = Root("AnalyticsManager");
		analytics.AddComponent<AnalyticsManager>();
		analytics.AddComponent<Analytics>();
		Root("AdManager").AddComponent<AdManager>();
		Root("AdManagerForAdmob").AddComponent<AdManagerForAdmob>();
		// StoreButtons is the target for the two store buttons on the game over panel.
		GameObject store = Root("StoreButtons");
		store.AddComponent<StoreButtons>();

		cameraManager.gameplayCamera = gameplayCamera;
		cameraManager.gameplayCameraInitialSize = 5f;
		cameraManager.UICamera = UICamera;
		// The cast makes the division a float division, giving 480 / 720 ≈ 0.667. Integer division
		// would give 0.
		cameraManager.UICameraInitialSize = (float)ScreenWidth / ScreenHeight;

		// --- HUD; Gameplay moves these between their on and off positions
		GameObject mute = Button(topRight, "ButtonMute", 315, -100, 80, 80);
		mute.AddComponent<UITexture>();
		Tap(mute, gameplayGo, "OnToggleMute");
		// The open and close buttons sit at the same spot and send the same message. Only their
		// objects differ.
		GameObject open = Button(topLeft, "ButtonArtifactOpen", -220, -100, 120, 80);
		open.AddComponent<UISprite>();
		Tap(open, gameplayGo, "OnTapArtifactButton");
		GameObject close = Button(topLeft, "ButtonArtifactClose", -220, -100, 120, 80);
		close.AddComponent<UISprite>();
		Tap(close, gameplayGo, "OnTapArtifactButton");
		// The full-screen button sits at z 10, behind the two brake halves at z 5. While a brake
		// half is live, a tap there hits the brake instead, and the full-screen button gets the
		// tap only when the halves are off.
		GameObject fullTap = Button(center, "ButtonFullScreenTap", 0, 0, ScreenWidth, ScreenHeight, 10);
		Tap(fullTap, gameplayGo, "OnTapToContinue");
		// The brake halves are centred at y ±180 and are 360 units tall. Together they cover the
		// whole screen, from -360 to 360: the top half spans 0 to 360 and the bottom half spans
		// -360 to 0.
		GameObject brakeTop = Button(center, "ButtonBrakeTop", 0, ScreenHeight / 4f, ScreenWidth, ScreenHeight / 2f, 5);
		Hold(brakeTop, gameplayGo, "OnBrakeTopDown", "OnBrakeTopUp");
		GameObject brakeBottom = Button(center, "ButtonBrakeBottom", 0, -ScreenHeight / 4f, ScreenWidth, ScreenHeight / 2f, 5);
		Hold(brakeBottom, gameplayGo, "OnBrakeBottomDown", "OnBrakeBottomUp");
		GameObject brakeArt = Child(bottomRight, "BrakeButtonArt", 420, 15);
		brakeArt.AddComponent<SpriteRenderer>();
		UILabel tapPrompt = Label(center, "TapPrompt", "TAP TO PLAY", 0, -200);
		// The prompt's 2 s clip sends StopAnimation at 0.5 s. AnimationEventCallbacks, added next,
		// is on the same object that receives it.
		Animate(tapPrompt.gameObject, 2f, 0.5f, "StopAnimation");
		tapPrompt.gameObject.AddComponent<AnimationEventCallbacks>();
		GameObject feedbackHolder = Child(center, "FeedbackHolder");

		gameplay.mLabelDepth = Label(topRight, "LabelDepth", "", 500, -10);
		gameplay.mLabelDepth.pivot = UIWidget.Pivot.Right;
		gameplay.mLabelDepthBest = Label(topRight, "LabelDepthBest", "", 500, -70);
		gameplay.mLabelDepthBest.pivot = UIWidget.Pivot.Right;
		gameplay.mLabelVersion = Label(bottomLeft, "LabelVersion", "", 60, 20);
		gameplay.mButtonMute = mute;
		gameplay.mButtonArtifactOpen = open;
		gameplay.mButtonArtifactClose = close;
		gameplay.mButtonFullScreenTap = fullTap;
		gameplay.mButtonBrakeTop = brakeTop;
		gameplay.mButtonBrakeBottom = brakeBottom;
		gameplay.mArtBrakeButton = brakeArt;
		gameplay.mArtTapAnimation = tapPrompt.gameObject;
		gameplay.mArtHandAnimation = Sprite(center, "HandAnimation", 0, -120);
		gameplay.mArtCursorAnimation = Sprite(center, "CursorAnimation", 0, -120, false);
		gameplay.mFeedbackHolder = feedbackHolder;
		// The names given to these objects are what Session.Show prints in brackets for the mute
		// button's texture.
		gameplay.mArtSoundIsOn = new Texture { name = "SoundOn" };
		gameplay.mArtSoundIsOff = new Texture { name = "SoundOff" };
		gameplay.mArtBrakeButtonOn = new Sprite { name = "BrakeOn" };
		gameplay.mArtBrakeButtonOff = new Sprite { name = "BrakeOff" };

		// --- templates ("prefabs") under an inactive holder: they never wake themselves
		GameObject prefabs = new GameObject("Prefabs");
		// Prefabs is never in sRoots, so ActivateRoots leaves it off. Its children keep their own
		// active flags, and only the holder keeps them from waking.
		prefabs.SetActive(false);
		GameObject uiPrefabs = Child(prefabs, "UI Prefabs");
		// The layer is set before any child of uiPrefabs is made, so every UI template below
		// copies the UI layer through Child.
		uiPrefabs.layer = LayerUI;

		FeedbackLabelAnim feedback = Child(uiPrefabs, "FeedbackLabel").AddComponent<FeedbackLabelAnim>();
		feedback.mLabelMessage = Label(feedback.gameObject, "FeedbackMessage", "", 0, 0);
		feedback.mLabelDepth = Label(feedback.gameObject, "FeedbackDepth", "", 0, -40);

		GameObject artifactBackground = Child(uiPrefabs, "ArtifactBackground");
		artifactBackground.AddComponent<UITiledSprite>();
		ArtifactDisplayOnSummary artifactRow = Child(uiPrefabs, "ArtifactRow").AddComponent<ArtifactDisplayOnSummary>();
		artifactRow.ArtifactHolder = Child(artifactRow.gameObject, "ArtifactHolder", 0.3f, 0);
		artifactRow.ArtifactPointer = Sprite(artifactRow.gameObject, "ArtifactPointer", 0.15f, 0);
		artifactRow.TextDepth = Label(artifactRow.gameObject, "TextDepth", "", 0.05f, 0.015f);

		TunnelMask mask = Child(prefabs, "TunnelMask").AddComponent<TunnelMask>();
		// The three arrays share one length, and each index is one slice. Slice i sits at y -0.1 ×
		// i, so slice 3 sits at -0.3, and its mask and two outlines share that spot.
		mask.mMask = new GameObject[TunnelMask.NUMBER_OF_MASK_SLICES];
		mask.mOutlineL = new GameObject[TunnelMask.NUMBER_OF_MASK_SLICES];
		mask.mOutlineR = new GameObject[TunnelMask.NUMBER_OF_MASK_SLICES];
		for (int i = 0; i < TunnelMask.NUMBER_OF_MASK_SLICES; i++)
		{
			mask.mMask[i] = Art(mask.gameObject, "Mask " + i, 0, -0.1f * i).gameObject;
			mask.mOutlineL[i] = Art(mask.gameObject, "OutlineL " + i, 0, -0.1f * i).gameObject;
			mask.mOutlineR[i] = Art(mask.gameObject, "OutlineR " + i, 0, -0.1f * i).gameObject;
		}
		mask.mColliderLeft = Child(mask.gameObject, "ColliderLeft");
		mask.mColliderLeft.AddComponent<BoxCollider2D>();
		mask.mColliderRight = Child(mask.gameObject, "ColliderRight");
		mask.mColliderRight.AddComponent<BoxCollider2D>();

		gameplay.mPrefabSky = Art(prefabs, "SkyTile").gameObject;
		gameplay.mPrefabExplosion = Art(prefabs, "Explosion").gameObject;
		gameplay.mPrefabExplosionInTunnel = Art(prefabs, "ExplosionInTunnel").gameObject;
		// Both explosion templates get a 0.8 s clip whose only event, at its end, sends
		// DestroySelf to AnimationEventCallbacks.
		foreach (GameObject explosion in new[] { gameplay.mPrefabExplosion, gameplay.mPrefabExplosionInTunnel })
		{
			Animate(explosion, 0.8f, 0.8f, "DestroySelf");
			explosion.AddComponent<AnimationEventCallbacks>();
		}
		gameplay.mPrefabFeedbackLabel = feedback.gameObject;
		gameplay.mPrefabTunnelMask = mask.gameObject;

		groundManager.mGroundTiles = new[]
		{
			new GroundTileDefinition { mArtGroundTile = Art(prefabs, "GroundTopsoil").gameObject, mArtTunnelTile = Art(prefabs, "TunnelTopsoil").gameObject, mTimesToRepeat = 1 },
			new GroundTileDefinition { mArtGroundTile = Art(prefabs, "GroundDirt").gameObject, mArtTunnelTile = Art(prefabs, "TunnelDirt").gameObject, mTimesToRepeat = 3 },
			new GroundTileDefinition { mArtGroundTile = Art(prefabs, "GroundRock").gameObject, mArtTunnelTile = Art(prefabs, "TunnelRock").gameObject, mTimesToRepeat = 1 },
		};

		// --- the world: shack, elevator, shaft
		gameplay.mCameraGameplay = gameplayCamera;
		gameplay.mArtSkyHolder = Root("Sky");
		GameObject shack = Root("Shack", 0, 1);
		// The roof is a body with the chimney body as its child. Like every part made with Body,
		// these stay still until a velocity is set or isKinematic is cleared.
		GameObject roof = Body(Art(shack, "ShackRoof", 0, 2).gameObject);
		Body(Art(roof, "ShackChimney", 0.5f, 0.6f).gameObject);
		Body(Art(shack, "ShackWallLeft", -1.2f, 0.8f).gameObject);
		Body(Art(shack, "ShackWallRight", 1.2f, 0.8f).gameObject);
		gameplay.mArtShack = shack;
		gameplay.mArtShackBackground = Root("ShackBackground", 0, 1);
		gameplay.mArtShackBackground.AddComponent<SpriteRenderer>();

		GameObject elevatorGo = Body(Root("Elevator"));
		elevatorGo.AddComponent<BoxCollider2D>();
		ElevatorArt elevator = elevatorGo.AddComponent<ElevatorArt>();
		elevator.mBrakeTopLeft = Art(elevatorGo, "BrakeTopLeft", -0.25f, 0.5f).gameObject;
		elevator.mBrakeTopRight = Art(elevatorGo, "BrakeTopRight", 0.25f, 0.5f).gameObject;
		elevator.mBrakeBottomLeft = Art(elevatorGo, "BrakeBottomLeft", -0.25f, -0.5f).gameObject;
		elevator.mBrakeBottomRight = Art(elevatorGo, "BrakeBottomRight", 0.25f, -0.5f).gameObject;
		elevator.mArtElevatorInTact = Art(elevatorGo, "Cage").gameObject;
		elevator.mArtExplosiveInHand = Art(elevatorGo, "ExplosiveInHand", 0.2f, 0).gameObject;
		elevator.mArtElevatorSmashedAtBottom = Art(elevatorGo, "CageSmashed").gameObject;
		elevator.mArtElevatorExplodedGoingDown = Art(elevatorGo, "CageExploded").gameObject;
		elevator.mMinerIntact = Art(elevatorGo, "Miner").gameObject;
		elevator.mElevatorPartsHolder = Child(elevatorGo, "CageParts");
		// The three cage parts are reached only through mElevatorPartsHolder.
		foreach (string part in new[] { "CageRoof", "CageFloor", "CageSide" }) Body(Art(elevator.mElevatorPartsHolder, part).gameObject);
		elevator.mMinerPartsHolder = Child(elevatorGo, "MinerParts");
		// Of the miner and rag-doll parts, only the helmet and the torso are handed to Gameplay
		// directly. The rest are reached through their holders.
		gameplay.mArtMinerHelmet = Body(Art(elevator.mMinerPartsHolder, "Helmet", 0, 0.3f).gameObject);
		Body(Art(elevator.mMinerPartsHolder, "MinerBody").gameObject);
		elevator.mMinerRagDollPartsHolder = Child(elevatorGo, "RagDoll");
		gameplay.mArtMinerRagDollTorso = Body(Art(elevator.mMinerRagDollPartsHolder, "RagDollTorso").gameObject);
		Body(Art(elevator.mMinerRagDollPartsHolder, "RagDollHead", 0, 0.3f).gameObject);
		gameplay.mRagDollMiner = elevator.mMinerRagDollPartsHolder;
		gameplay.mArtElevator = elevator;
		// The spark emitters sit at y ±0.5, the same heights as the brake art.
		gameplay.mParticleBrakesTop = Child(elevatorGo, "SparksTop", 0, 0.5f).AddComponent<ParticleSystem>();
		gameplay.mParticleBrakesBot = Child(elevatorGo, "SparksBottom", 0, -0.5f).AddComponent<ParticleSystem>();

		gameplay.mArtGroundHolder = Root("Ground");
		gameplay.mArtTunnelHolder = Root("Tunnel");
		gameplay.mArtGroundArtifactHolder = Root("GroundArtifacts");
		gameplay.mArtTunnelBottom = Root("TunnelBottom");
		gameplay.mArtTunnelBottom.AddComponent<SpriteRenderer>();
		gameplay.mArtExplosive = Root("Explosive");
		ExplosivePlacedInTunnel explosive = gameplay.mArtExplosive.AddComponent<ExplosivePlacedInTunnel>();
		explosive.mBodySmall = Art(gameplay.mArtExplosive, "BombSmall");
		explosive.mBodyMed = Art(gameplay.mArtExplosive, "BombLarge");
		explosive.mBodyBig = Art(gameplay.mArtExplosive, "BombMega");
		gameplay.mArtMaxDepth = Root("MaxDepthMarker");
		gameplay.mArtMaxDepth.AddComponent<SpriteRenderer>();
		SetSortingLayer sorting = gameplay.mArtMaxDepth.AddComponent<SetSortingLayer>();
		sorting.sortingLayerName = "Foreground";
		sorting.sortingOrder = 5;

		// --- minimap and fuse timer, in the UI
		GameObject miniMap = Child(topLeft, "MiniMap", 30, -200);
		// With this scale, a child's local units become 100 UI units, so the miner marker at y
		// -0.05 sits 5 UI units below the minimap's centre.
		miniMap.transform.localScale = new Vector3(100, 100, 1);
		gameplay.mArtMiniMap = miniMap.AddComponent<MiniMap>();
		gameplay.mArtMiniMap.mMinerPosition = Sprite(miniMap, "MiniMapMiner", 0, -0.05f);
		GameObject timerGo = Child(topLeft, "FuseTimer", 60, -330);
		// With a scale of 40, the fuse and its mask at y 0.8 sit 32 UI units above the timer's
		// centre.
		timerGo.transform.localScale = new Vector3(40, 40, 1);
		TimerDisplay timer = timerGo.AddComponent<TimerDisplay>();
		timer.mFuse = Art(timerGo, "Fuse", 0, 0.8f);
		timer.mBodySmall = Art(timerGo, "TimerBombSmall");
		timer.mBodyMed = Art(timerGo, "TimerBombLarge");
		timer.mBodyBig = Art(timerGo, "TimerBombMega");
		timer.mParentMaskTrans = Child(timerGo, "FuseMask", 0, 0.8f).transform;
		timer.mSparksTrans = Child(timerGo, "FuseSparks").transform;
		timer.mColorBodyNormal = new Color32(255, 255, 255, 255);
		timer.mColorBodyPulseMin = new Color32(255, 120, 120, 255);
		timer.mColorBodyPulseMax = new Color32(255, 0, 0, 255);
		gameplay.mArtTimerGoingDown = timer;

		// --- stats panel, with the button that drags it
		GameObject statsGo = Child(center, "ArtifactCollection", -1300, 0);
		statsGo.transform.localScale = new Vector3(300, 300, 1);
		ArtifactAndStatsDisplay stats = statsGo.AddComponent<ArtifactAndStatsDisplay>();
		stats.TextMaxDepth = Label(statsGo, "TextMaxDepth", "", 0.5f, 1.0f);
		stats.TextMinersKilled = Label(statsGo, "TextMinersKilled", "", 0.5f, 0.85f);
		stats.TextExplosions = Label(statsGo, "TextExplosions", "", 0.5f, 0.7f);
		stats.TextArtifactsCollected = Label(statsGo, "TextArtifactsCollected", "", -0.3f, 0.8f);
		stats.BackgroundHolder = Child(statsGo, "Backgrounds");
		stats.ArtifactGroupHolder = Child(statsGo, "ArtifactRows");
		stats.PrefabArtifactBackground = artifactBackground;
		stats.PrefabArtifactGroup = artifactRow.gameObject;
		GameObject scroll = Button(center, "ButtonArtifactScroll", 0, 0, ScreenWidth, ScreenHeight, 5);
		// This full-screen box sends its press and release to the stats panel, not to Gameplay.
		Hold(scroll, statsGo, "OnTapDown", "OnTapUp");
		gameplay.mArtArtifactCollection = stats;
		gameplay.mButtonArtifactScroll = scroll;
		gameplay.mButtonArtifactArrow = Sprite(center, "ArtifactArrow", 0, -320);

		GameObject viewport = Root("Viewport Camera");
		// The viewport camera's mask shows only layer 8.
		viewport.AddComponent<Camera>().cullingMask = 1 << 8;
		UIViewport viewportFit = viewport.AddComponent<UIViewport>();
		viewportFit.sourceCamera = UICamera;
		viewportFit.topLeft = Child(center, "ViewportTopLeft", -200, 250).transform;
		viewportFit.bottomRight = Child(center, "ViewportBottomRight", 200, -250).transform;

		// --- hard hat popup
		groundManager.mArtArtifactButton = Sprite(center, "ArtifactUnlockedButton", 0, 150);
		groundManager.mTextArtifactUnlocked = Label(center, "TextArtifactUnlocked", "", 0, 230);

		// --- game over panel, with the store buttons and the A/B options
		GameObject panel = Child(center, "GameOverPanel", 0, 2300);
		uiManager.mGameOverPanel = panel;
		uiManager.labelEndGame_Depth = Label(panel, "LabelEndDepth", "", 0, 120);
		uiManager.labelEndGame_BestDepth = Label(panel, "LabelEndBest", "NEW BEST!", 0, 80);
		uiManager.color_bestDepth = new Color32(255, 200, 0, 255);
		uiManager.color_normalDepth = new Color32(255, 255, 255, 255);
		GameObject appStore = Button(panel, "ButtonAppStore", -110, -200, 200, 60);
		Label(appStore, "AppStoreText", "AVAILABLE ON IOS", 0, 0);
		Tap(appStore, store, "OpenAppStore");
		GameObject googlePlay = Button(panel, "ButtonGooglePlay", 110, -200, 200, 60);
		Label(googlePlay, "GooglePlayText", "AVAILABLE ON ANDROID", 0, 0);
		Tap(googlePlay, store, "OpenGooglePlayStore");
		List<GameObject> options = new List<GameObject>();
		// The row's height comes from options.Count at the moment of the call, so row n sits at y
		// 190 − 36n: 190, then 154, and so on. Each box must be added to options before the next
		// row is made. Rows start inactive.
		GameObject OptionRow(string name) => Button(panel, name, -120, 190 - 36 * options.Count, 200, 32, 0, false);
		// Every public instance bool field on Gameplay whose name starts with OPTION_ gets its own
		// row, in the order GetFields returns them, which the runtime does not promise to be
		// declaration order. With no such field, the clear button alone takes the first row at
		// 190.
		foreach (FieldInfo option in typeof(Gameplay).GetFields(BindingFlags.Public | BindingFlags.Instance)
			.Where(f => f.Name.StartsWith("OPTION_") && f.FieldType == typeof(bool)))
		{
			GameObject box = OptionRow("Option " + option.Name);
			box.AddComponent<UILabel>().text = option.Name;
			UI_CheckBoxToggle toggle = box.AddComponent<UI_CheckBoxToggle>();
			// The toggle is given the target object and the name of the field it changes.
			toggle.mBooleanTarget = gameplay;
			toggle.mBooleanNameToChange = option.Name;
			toggle.mArtCheck = Sprite(box, "Check", -110, 0);
			options.Add(box);
		}
		GameObject clear = OptionRow("ButtonClearSavedData");
		clear.AddComponent<UILabel>().text = "CLEAR SAVED DATA";
		Tap(clear, gameplayGo, "OnClearSavedData");
		options.Add(clear);
		// The clear-data button is always the last entry, after every option row.
		uiManager.cheatOptions = options.ToArray();

		// --- tutorial steps, one of each trigger, and the three remedial hints
		GameObject tutorialArt = Child(center, "Tutorial");
		// The one inactive background is shared by all six steps.
		GameObject tutorialBackground = Sprite(tutorialArt, "TutorialBackground", 0, 200, false);
		// The steps are listed in play order, and their text labels start inactive.
		tutorial.mTutorialSteps = new[]
		{
			Step(tutorialArt, tutorialBackground, "YOUR ELEVATOR IS ABOUT TO DROP", TutorialStep.Trigger.Duration, 2f, true, false),
			Step(tutorialArt, tutorialBackground, "DOWN THE SHAFT YOU GO", TutorialStep.Trigger.DepthGoingDown, 25f, false, false),
			Step(tutorialArt, tutorialBackground, "BRAKE! STOP AT THE BOTTOM TO DROP THE DYNAMITE", TutorialStep.Trigger.Speed, 0f, false, true),
			Step(tutorialArt, tutorialBackground, "TAP TO LIGHT IT", TutorialStep.Trigger.Tap, 0f, true, false),
			Step(tutorialArt, tutorialBackground, "THE BLAST THROWS YOU UP", TutorialStep.Trigger.DepthGoingUp, 5f, false, false),
			Step(tutorialArt, tutorialBackground, "BRAKE NEAR THE TOP TO PICK UP THE NEXT BOMB", TutorialStep.Trigger.Speed, 0f, false, true),
		};
		// The three reminders set only ArtBackground, which is their label here. Their other
		// fields keep their defaults.
		tutorial.mRememberBrakeDown = new TutorialStep { ArtBackground = Label(center, "RemindBrakeDown", "BRAKE BEFORE YOU HIT THE BOTTOM", 0, 0, false).gameObject };
		tutorial.mRememberBrakeUp = new TutorialStep { ArtBackground = Label(center, "RemindBrakeUp", "BRAKE BEFORE YOU HIT THE TOP", 0, 0, false).gameObject };
		tutorial.mRememberFuse = new TutorialStep { ArtBackground = Label(center, "RemindFuse", "DROP THE DYNAMITE BEFORE THE FUSE RUNS OUT", 0, 0, false).gameObject };

		// Every reference above is set before anything wakes. Main Camera wakes first, then UI
		// Root, then Gameplay, and Viewport Camera wakes last.
		ActivateRoots();
	}
}
