/*
 * Builds a list of artifact pickups ordered by depth and gives each entry a depth. Unless the
 * collect-everything option is on, it also inserts "Hard Hat" pickups at a fixed series of skip
 * depths and makes only those collectible. GetNextArtifacts answers depth-range queries, and
 * CheckForUnlockedArtifact unlocks entries for a depth band. Each unlock is shown with a delayed
 * sound, a button scale tween and a fading label, and Update counts down until they fade out.
 * Progress is restored from Gameplay's saved stats by DeterminePriorPlayUnlockedArtifacts and
 * written to PlayerPrefs as items are collected, and the single instance is exposed through
 * Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so an array of these can be edited in the Inspector: a ground tile prefab, a tunnel
/// tile prefab and a repeat count that defaults to 1.
/// </summary>
[System.Serializable]
public class GroundTileDefinition
{
  public GameObject	mArtGroundTile;
  public GameObject	mArtTunnelTile;
  public int      mTimesToRepeat = 1;
}

public class GroundAndArtifactManager : MonoBehaviour 
{
	#region CONSTANTS
  private static readonly bool SHOW_TRACES = true;
	#endregion
	#region HOOKUPS
	/// <summary>
	/// Set in Awake to the last instance that woke; nothing in this class clears it.
	/// </summary>
	public static GroundAndArtifactManager Instance { get { return mInstance; } }
	private static GroundAndArtifactManager mInstance;

	public GroundTileDefinition[]		mGroundTiles;
	
	/// <summary>
	/// Filled by createArtifactList, and after DefineCollectibleArtifacts it also holds the
	/// inserted Hard Hat pickups; the unlock methods walk it in index order and expect depth to
	/// rise with the index.
	/// </summary>
	private List<ArtifactDefinition>	mArtifactPickups;
	
	/// <summary>
	/// Read only when collect-with-explosion is off: it is the single entry whose depth the player
	/// must pass next.
	/// </summary>
	private ArtifactDefinition			mNextArtifactToUnlock;
	
	public GameObject					mArtArtifactButton;
	public UILabel						mTextArtifactUnlocked;
	
	/// <summary>
	/// Seconds left before the unlock button and label fade out; -1 means no countdown is running.
	/// </summary>
	private float						mTimeUntilFadeOutArtifactMessage;

  // Collect Everything Options
  private int                       mNumberArtifactsCollectible;
  /// <summary>
  /// Reset to 0 by DefineCollectibleArtifacts and recounted by displayUnlockedArtifact and
  /// DeterminePriorPlayUnlockedArtifacts.
  /// </summary>
  private int                       mNumberArtifactsCollected;
  #endregion

  //*************************************************************************
  #region FRAMEWORK
  //
	// Awake
	//
	void Awake() 
	{
		// Set before init so Instance is valid while the list is built. init reaches
		// DefineCollectibleArtifacts, which reads Gameplay.Instance, so the Gameplay instance must
		// exist before this Awake runs.
		mInstance = this;
    
    init();
	}
	
	//
	// Init
	//
	void init()
	{
		createArtifactList();

    // The list is never empty here because createArtifactList always adds entries;
    // DeterminePriorPlayUnlockedArtifacts recomputes this target from saved progress.
    mNextArtifactToUnlock = mArtifactPickups[0];
    
    if ( mArtArtifactButton != null )
    {
      mArtArtifactButton.SetActive( false );
    }

		if ( mTextArtifactUnlocked != null )
		{
			mTextArtifactUnlocked.alpha = 0;
		}

    // -1 keeps Update from counting down until an unlock sets the timer to 2 seconds.
    mTimeUntilFadeOutArtifactMessage = -1;
  }

	//
	// Update
	//
	void Update()
	{
		if ( mTimeUntilFadeOutArtifactMessage > 0 )
		{
			// Example: with 0.05 s left and a 0.1 s frame the value becomes -0.05, so it is reset
			// to -1 and the fade-out starts only once.
			mTimeUntilFadeOutArtifactMessage -= Time.deltaTime;
			if ( mTimeUntilFadeOutArtifactMessage < 0 )
			{
				// Turn off the button
				mTimeUntilFadeOutArtifactMessage = -1;
				fadeOutArtifactUnlockMessage();
			}
		}
	}
  #endregion
  //_/_/_/_/_/_/_/_/ LOGIC METHODS _/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/

  //*************************************************************************
  #region ARTIFACT ORDER 
  //
  // ARTIFACT ORDER
  //
	void createArtifactList()
	{
		// The IDs given here are provisional: DefineCollectibleArtifacts renumbers every entry as
		// it inserts pickups.
		mArtifactPickups = new List<ArtifactDefinition>();

    // list has to be in order of depth
    int mArtifactID = 0;
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Bucket",			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Basket Ball",			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Bike", 				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Rake", 				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "CPU", 				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Hockey Stick",		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Propane Tank", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Cat", 				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Shrooms", 			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Skeleton",			string.Empty, 1 ) );

		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Traffic Cone",		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Treasure",			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Alien Skeleton",		string.Empty, 1 ) );
    mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Bomb", 				string.Empty, 1 ) );
    mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Oil Barrel", 			string.Empty, 1 ) );
		
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Stone Tablet",		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Gold",				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Jade Pot", 			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Knight", 				string.Empty, 1 ) );
    mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Obelisk",				string.Empty, 1 ) );
		
    mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Centurian", 			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Sarcophagus", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Flying Saucer", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Amber",				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Bone",				string.Empty, 1 ) );
		
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Cave Man", 			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Cave Painting",		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Dino Egg",			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Fossil Fish",			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Fossil Hoppy",		string.Empty, 1 ) );
		
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Fossil Raptor", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Fossil T Rex", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Fossil Trihead", 		string.Empty, 1 ) );
		// Unlike most entries, which pass string.Empty, this one passes a third argument with an
		// embedded line break.
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Fossil Trilobyte", "Fossil\nTrilobyte", 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Shell",				string.Empty, 1 ) );
		
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Spear", 				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Xenomorph", 			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Ancient Seal", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Ancient Skull", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Angel",				string.Empty, 1 ) );
		
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Arcane Book", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Astronaut",			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Blue Cube", 			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Cyclops Skull", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Demon Stone", 		string.Empty, 1 ) );

		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Hammer", 				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Medusa", 				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Orb Shrine", 			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Pick Axe", 			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Power Stone", 		string.Empty, 1 ) );

		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Pyramid",				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Rune", 				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Fossil Bird", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Dragon Skull", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Easter Island", 		string.Empty, 1 ) );

		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Energy Cube",			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Eyeball", 			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Crystal Skull", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Gauntlet", 			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Golden Idol", 		string.Empty, 1 ) );
                                                            
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Jewel", 				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Ring Section", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Robot", 				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Rocket Ship", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Liberty Torch",		string.Empty, 1 ) );
		
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Unicorn", 			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "42 Stone",			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Ant",					string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Brain", 				string.Empty, 1 ) );
    mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Cat Of Great Length", "Cat Of Great\nLength", 1 ) );
		
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Chick",				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Dark Amethyst",		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Fairy",				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Giant Tooth",			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Melt O Clock", 		string.Empty, 1 ) );
		
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Screamer",			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Slime Tube", 			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Rock Worm",			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Cube", 				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Demon Eye",			string.Empty, 1 ) );
		
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Dead Book",			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Devil Eye", 			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Hockey Mask", 		string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Mouth", 				string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Room 214", 			string.Empty, 1 ) );

		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Scary Skull",			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Slugling",			string.Empty, 1 ) );
		mArtifactPickups.Add( new ArtifactDefinition( mArtifactID++, "Smart Shopper",		string.Empty, 1 ) );

    // Depths and collectibility are assigned only once the whole list exists, because the
    // skip-depth pass inserts into it while walking it.
    DefineCollectibleArtifacts();
  }

  //
  // Define Collectible Artifacts
  //
  public void DefineCollectibleArtifacts()
	{
    // These set the first entry's depth and the gap between consecutive entries: 40, 60, 80 and so
    // on with collect-everything on, otherwise 20, 30, 40 and so on.
    float startingDepth = 40f;
    float depthNotSpawnedMinimum = 20f;
    if ( Gameplay.Instance.OPTION_COLLECT_EVERYTHING == false )
    {
      startingDepth = 20;
      depthNotSpawnedMinimum = 10;
    }
	
    // +--- Skip Depths --------------
    List<float>	skipList = new List<float>();
    // Skip depths are written in readout units and divided by DEPTH_TO_READOUT_RATIO to give
    // internal depth; CheckForUnlockedArtifact multiplies by the same ratio when reporting. The
    // gaps between them widen by 20 at each step: 40, 60, 80 and onward.
    skipList.Add( 110f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 150f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 210f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 290f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 390f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 510f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 650f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 810f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 990f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 1190f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 1410f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 1650f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 1910f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 2190f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 2490f / Gameplay.DEPTH_TO_READOUT_RATIO );
    skipList.Add( 2810f / Gameplay.DEPTH_TO_READOUT_RATIO );
    // +--------------------------------

    int mArtifactID = 0;
    int numCollectibles = 1;
		ArtifactDefinition newArtifact;
    // These are the skip depths the current entry must keep clear of. lastSkippedDepth starts at
    // 0, shallower than any entry, and both values advance only when a pickup is inserted.
    float lastSkippedDepth = 0f;
    float nextSkippedDepth = skipList[0];
    for( int iArtifact = 0; iArtifact < mArtifactPickups.Count; ++iArtifact )
		{
      newArtifact = mArtifactPickups[iArtifact];

      // Reset ids - set depth
      newArtifact.mArtifactID = mArtifactID++;
      newArtifact.mDepth = startingDepth;
      startingDepth += depthNotSpawnedMinimum;

      // Check to see if we are too close to the last or next skipped collectible
      if ( Mathf.Abs( newArtifact.mDepth - lastSkippedDepth ) < 4 )
      {
        // Nudges the entry 4 units away from a nearby skip depth, on the side where it already
        // lies. Example: an entry at 38 near a skip depth at 40 moves to 34, and one at 41 moves
        // to 45. The last skip depth is checked first, and the next one only if the last is not
        // close.
        if ( newArtifact.mDepth < lastSkippedDepth )
        {
         newArtifact.mDepth -= 4;
        }
        else
        {
         newArtifact.mDepth += 4;
        }
      }
      else if ( Mathf.Abs( newArtifact.mDepth - nextSkippedDepth ) < 4 )
      {
        // Same 4-unit nudge, applied against the upcoming skip depth.
        if ( newArtifact.mDepth < nextSkippedDepth )
        {
         newArtifact.mDepth -= 4;
        }
        else
        {
         newArtifact.mDepth += 4;
        }
      }

      // With collect-everything on, skipList is never consumed in this loop. Every skip depth is
      // therefore appended as a pickup after the loop, and the nudging only ever avoids the first
      // skip depth.
      if ( Gameplay.Instance.OPTION_COLLECT_EVERYTHING )
      {
        newArtifact.mIsCollectible = true;
        numCollectibles++;
      }
      else if ( skipList.Count > 0 && skipList[0] <= newArtifact.mDepth )
      {
        newArtifact.mIsCollectible = false;

        // The pickup is inserted at the current index, ahead of the entry that reached the skip
        // depth, and takes the next ID, so the IDs here run out of list order. Example: the entry
        // gets ID 5, and the pickup gets 6 but sits before it.
        newArtifact = new ArtifactDefinition( mArtifactID++, "Pickup",	"Hard Hat", 1 );
		    mArtifactPickups.Insert( iArtifact, newArtifact );
			  newArtifact.mDepth = skipList[0];
        newArtifact.mIsCollectible = true;
        skipList.RemoveAt( 0 );
        numCollectibles++;

        // The shifted entry now sits at iArtifact + 1, and this step plus the loop's ++ moves past
        // it. Only one pickup is inserted per entry, so a second skip depth that the same entry
        // also passed waits for the next entry.
        iArtifact++; // Skip to the new one

        // nextSkippedDepth still holds the depth just used, because it was read from skipList[0]
        // before the removal.
        lastSkippedDepth = nextSkippedDepth;
        if ( skipList.Count > 0 )
        {
          nextSkippedDepth = skipList[0];
        }
      }
      else
      {
        newArtifact.mIsCollectible = false;
      }
    }

    // Add any remaining depths to the end
    for( int iSkipped = 0; iSkipped < skipList.Count; ++iSkipped )
    {
      // Any skip depth not consumed by the loop becomes a collectible pickup at the end of the
      // list.
      newArtifact = new ArtifactDefinition( mArtifactID++, "Pickup",	"Hard Hat", 1 );
		  mArtifactPickups.Add( newArtifact );

		  newArtifact.mDepth = skipList[iSkipped];
      newArtifact.mIsCollectible = true;

      numCollectibles++;
    }
    // numCollectibles starts at 1, so subtracting 1 gives the count of collectible entries: the hard
    // hats, or every entry with the collect-everything option. Example: 16 skip depths give 16.
    mNumberArtifactsCollectible = numCollectibles - 1;
    // Collected progress starts at zero; displayUnlockedArtifact or
    // DeterminePriorPlayUnlockedArtifacts recounts it.
    mNumberArtifactsCollected = 0;
  }

  //
  // Create New Artifacts
  //
  public List<ArtifactDefinition> GetNextArtifacts( float _depthMin, float _depthMax )
	{
		// Both bounds are exclusive. The result is a new list in list order, so an empty result is
		// an empty list rather than null.
		List<ArtifactDefinition> artifactList = new List<ArtifactDefinition>();
		for( int iArtifact = 0; iArtifact < mArtifactPickups.Count; ++iArtifact )
		{
			if (    mArtifactPickups[iArtifact].mDepth > _depthMin
				 && mArtifactPickups[iArtifact].mDepth < _depthMax )
			{
				artifactList.Add( mArtifactPickups[iArtifact] );
			}
		}
		return artifactList;
	}

  //
  // Get Number of Collectibles
  // 
  public int GetNumberOfCollectibleArtifacts()
  {
    return mNumberArtifactsCollectible;
  }

  //
  // Get Number of Collected Artifacts
  // 
  public int GetNumberOfCollectedArtifacts()
  {
    return mNumberArtifactsCollected;
  }

  #endregion

  #region ARTIFACT UNLOCKING
  //
  // ARTIFACT UNLOCKING
  //
	public List<ArtifactDefinition> GetFullArtifactList()
	{
    // Returns the manager's own list, not a copy, so a caller that changes it alters the entries
    // that the unlock methods walk.
    return mArtifactPickups;
  }
  
	public void DeterminePriorPlayUnlockedArtifacts( )
	{
		// Rebuilds unlock state from Gameplay's saved stats. With collect-with-explosion on,
		// progress is a list of IDs; otherwise it is a single maximum depth.
		mNextArtifactToUnlock = null;
        mNumberArtifactsCollected = 0;
    for (int iArtifact = 0; iArtifact < mArtifactPickups.Count; ++iArtifact)
		{
      if ( Gameplay.Instance.OPTION_COLLECT_WITH_EXPLOSION )
      {
        bool hasBeenFound = false;
        // Linear search of the saved IDs for each entry; every entry with a matching ID is
        // counted, whether collectible or not.
        for (int i = 0; i < Gameplay.mStatArtifactsUnlocked.Count; i++)
        {
          if (mArtifactPickups[iArtifact].mArtifactID == Gameplay.mStatArtifactsUnlocked[i])
          {
            hasBeenFound = true;
            mNumberArtifactsCollected++;
            break;
          }
        }
        mArtifactPickups[iArtifact].SetArtifactUnlockState( hasBeenFound );

      }
      else if ( mArtifactPickups[iArtifact].mDepth <= Gameplay.mStatMaxUnlockDepth )
			{
				// Every entry at or above the saved maximum depth is unlocked and counted. Since
				// the list is walked in order, the first deeper entry becomes the next target, and
				// the entries after it keep whatever unlock state they already had.
				mArtifactPickups[iArtifact].SetArtifactUnlockState( true );
                mNumberArtifactsCollected++;

            }
            else if (mNextArtifactToUnlock == null)
      {
        mArtifactPickups[iArtifact].SetArtifactUnlockState( false );
				mNextArtifactToUnlock = mArtifactPickups[iArtifact];
			}
		}
	}

	public void CheckForUnlockedArtifact( float _depthMin, float _depthMax )
	{
    // With collect-with-explosion on, every collectible in the band is unlocked in one call;
    // otherwise at most one entry is unlocked per call.
    if ( Gameplay.Instance.OPTION_COLLECT_WITH_EXPLOSION )
    {
      int count = 0;
      for( int iArtifact = 0; iArtifact < mArtifactPickups.Count; ++iArtifact )
      {
        if ( mArtifactPickups[iArtifact].mIsCollectible )
        {
          // count is the entry's 1-based position among collectibles and is reported as "Hard Hat
          // N". The break relies on depth rising with the index. An entry at exactly _depthMax is
          // still unlocked, but one at exactly _depthMin is not.
          count++;

          if ( mArtifactPickups[iArtifact].mDepth > _depthMax )
          {
            break;
          }
          else if ( mArtifactPickups[iArtifact].mDepth > _depthMin && !mArtifactPickups[iArtifact].mIsUnlocked )
          {
            // This runs before the analytics below, so mNumberArtifactsCollected already includes
            // this entry when it is reported.
            displayUnlockedArtifact( mArtifactPickups[iArtifact] );

            // Update the unlocked artifacts data
            Gameplay.mStatArtifactsUnlocked.Add( mArtifactPickups[iArtifact].mArtifactID );
            // The whole ID list is rejoined with commas and saved each time, so the stored string
            // always holds every unlocked ID.
            Gameplay.mStatDataArtifactsUnlocked = ArrayTools.joinArray( Gameplay.mStatArtifactsUnlocked, "," );
            PlayerPrefs.SetString( Gameplay.KEY_FOR_UNLOCKED_ARTIFACTS, Gameplay.mStatDataArtifactsUnlocked );

            // Send out the Analytics
			Dictionary<string, string> eventInfo = new Dictionary<string, string>();
			eventInfo.Add("ItemCollected", "Hard Hat " + count.ToString());
            // Converts the depth back to readout units, rounded to a whole number.
            eventInfo.Add("DepthCollected", Mathf.RoundToInt( mArtifactPickups[iArtifact].mDepth * Gameplay.DEPTH_TO_READOUT_RATIO ).ToString() );
            eventInfo.Add("TotalItemsCollected", Instance.mNumberArtifactsCollected.ToString());
            AnalyticsManager.TrackEvent( AnalyticsManager.EventID.Collected_Item, eventInfo );
          }
        }
      }
    }
    else if ( mNextArtifactToUnlock != null && mNextArtifactToUnlock.mDepth <= _depthMin )
		{
			// Fires once the shallow bound of the band reaches the target's depth.
			displayUnlockedArtifact( mNextArtifactToUnlock );
			
			// Find Next
      ArtifactDefinition lastUnlockedArtifact = mNextArtifactToUnlock;
			// Cleared first so it stays null when no deeper entry exists, which ends unlocking in
			// this mode.
			mNextArtifactToUnlock = null;
      // Saves _depthMin, the depth the player has reached, rather than the depth of the artifact.
      PlayerPrefs.SetFloat( Gameplay.KEY_FOR_MAX_UNLOCKED_DEPTH, _depthMin );
			for( int iArtifact = 0; iArtifact < mArtifactPickups.Count; ++iArtifact )
			{
        // Takes the first entry strictly deeper than the one just unlocked, so any entry at the
        // same depth is passed over.
        if ( mArtifactPickups[iArtifact].mDepth > lastUnlockedArtifact.mDepth )
				{
          mNextArtifactToUnlock = mArtifactPickups[iArtifact];
          break;
				}
			}
		}
	}

	private void displayUnlockedArtifact( ArtifactDefinition _artifact )
	{
		_artifact.SetArtifactUnlockState( true );

    // The notification plays 0.4 s later in a coroutine, while the unlock flag and the count
    // change at once.
    StartCoroutine( delayNotificationOfUnlockedArtifact( _artifact ) );

    // Counts only entries that are both collectible and unlocked, whereas
    // DeterminePriorPlayUnlockedArtifacts counts by saved ID or by depth.
    mNumberArtifactsCollected = 0;
    for (int iArtifact = 0; iArtifact < mArtifactPickups.Count; ++iArtifact)
		{
      if ( mArtifactPickups[iArtifact].mIsCollectible && mArtifactPickups[iArtifact].mIsUnlocked )
      {
        mNumberArtifactsCollected++;
      }
    }
	}

  IEnumerator delayNotificationOfUnlockedArtifact( ArtifactDefinition _artifact )
  {
    yield return new WaitForSeconds( .4f );

    SoundController.playSoundID( SoundMap.SoundID.UnlockArtifact );

    if ( mArtArtifactButton != null )
    {
      scaleArtifactUp();
      // Both branches set the same 2-second timer, after which Update calls
      // fadeOutArtifactUnlockMessage.
      mTimeUntilFadeOutArtifactMessage = 2f;
    }

    if ( mTextArtifactUnlocked != null )
    {
      mTextArtifactUnlocked.text = _artifact.mDisplayName + "\nCOLLECTED";
      mTextArtifactUnlocked.alpha = 0;
      // The label fades in over 0.5 s, so it stays fully visible for about 1.5 s of the 2-second
      // timer.
      TweenAlpha.Begin( mTextArtifactUnlocked.gameObject, 0.5f, 1f );
      mTimeUntilFadeOutArtifactMessage = 2f;
    }
  }

	//
	// Artifact Scale Up && Down Methods
	//
	void scaleArtifactUp()
	{
		devTrace( "GroundAndArtifactManager.scaleArtifactUp () :: " + mArtArtifactButton );
		if( mArtArtifactButton != null )
		{
			// The button is activated at scale 1 and tweened to 250 over 0.3 s. iTween then calls
			// scaleArtifactDown on this object by name, passing the button, so that method's name
			// and parameter must stay as they are.
			mArtArtifactButton.SetActive( true );
			mArtArtifactButton.transform.localScale = new Vector3( 1, 1, 1 );
			iTween.ScaleTo( mArtArtifactButton, iTween.Hash( "scale", new Vector3( 250, 250, 250), "time", .3f, "islocal", true, "easetype", iTween.EaseType.easeInCubic, "oncompletetarget", gameObject, "oncomplete", "scaleArtifactDown", "oncompleteparams", mArtArtifactButton ) );
		}
	}
	
	void scaleArtifactDown( GameObject _go )
	{
		// Settles the button at scale 200 over 0.4 s.
		iTween.ScaleTo( _go, iTween.Hash( "scale", new Vector3( 200, 200, 200), "easetype", iTween.EaseType.easeOutCubic,"time", .4f, "islocal", true ) );
	}
	
	void fadeOutArtifactUnlockMessage()
	{
		if( mArtArtifactButton != null )
		{
			// Shrinks the button back to 1 over 0.5 s, then iTween calls turnOffButton by name to
			// hide it.
			iTween.ScaleTo( mArtArtifactButton, iTween.Hash( "scale", new Vector3( 1, 1, 1), "time", .5f, "islocal", true, "easetype", iTween.EaseType.easeInCubic, "oncompletetarget", gameObject, "oncomplete", "turnOffButton" ) );
		}
		
		if ( mTextArtifactUnlocked != null )
		{
			// The label fades out over the same 0.5 s.
			TweenAlpha.Begin( mTextArtifactUnlocked.gameObject, .5f, 0 );
		}
	}
	
	void turnOffButton()
	{
		if( mArtArtifactButton != null )
		{
			mArtArtifactButton.SetActive( false );
		}
	}
	#endregion
  #region UTILITIES
  //_/_/_/_/_/_/_/_/ UTILITIES _/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/
  //---------------------------------------------------------------------
  private static void devTrace( string _stringToTrace ) //devTrace
  {
    if ( SHOW_TRACES ) 
    {
      Debug.Log( _stringToTrace );
    }
  }
  #endregion
}
