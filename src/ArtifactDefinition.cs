/*
 * Holds one artifact's prefabs and state, and keeps its scene instances in step with that state.
 * The constructor resolves prefabs from Resources. SetArtifactArt_inGame and
 * SetArtifactArt_summary attach the gameplay and summary instances, and each ends with
 * SetArtifactUnlockState so a newly attached instance shows the current unlock state at once. The
 * sparkle prefab is loaded once and shared by every definition.
 */
using UnityEngine;
using System.Text.RegularExpressions;

[System.Serializable]
public class ArtifactDefinition
{
    public GameObject mArt;
    public GameObject mArtUncollected;
    
    private GameObject mGameplayInstanceReference;
    private GameObject mGameplaySparkleInstanceReference;
    private GameObject mSummaryInstanceReference;
    private string[] mPrefabPrefix;
    /// <summary>
    /// Static, so the first constructor call loads it and later ones reuse it.
    /// </summary>
    private static GameObject mCollectibleSparkle;
    public string mDisplayName;
    public float mDepth = 1.0f;
    
    public bool mIsUnlocked;
    public bool mIsCollectible;
    public int mArtifactID;

    public ArtifactDefinition( int _id, string _prefabName, string _displayName = "", float _depth = 1.0f )
    {
        if( ArtifactDefinition.mCollectibleSparkle == null )
        {
            ArtifactDefinition.mCollectibleSparkle = Resources.Load<GameObject>( "Artifacts/ArtifactSparkle" );
            if( ArtifactDefinition.mCollectibleSparkle == null )
            {
                Debug.LogError( "Could not find ArtifactSparkle prefab in Resources/Artifacts/" );
            }
        }

        this.mArtifactID = _id;

        // When no display name is given, the prefab name is used, taken before its spaces are
        // removed.
        if( _displayName == string.Empty )
        {
            _displayName = _prefabName;
        }

        // remove spaces from the prefab string
        _prefabName = Regex.Replace( _prefabName, "( )", string.Empty );

        // mPrefabPrefix is an instance field, so it is still null here and each definition builds
        // its own table.
        if( this.mPrefabPrefix == null )
        {
            this.mPrefabPrefix = new string[9]; 
            this.mPrefabPrefix[0] = "Artifacts/Artifact_D1_";
            this.mPrefabPrefix[1] = "Artifacts/Artifact_D2_";
            this.mPrefabPrefix[2] = "Artifacts/Artifact_D3_";
            this.mPrefabPrefix[3] = "Artifacts/Artifact_D4_";
            this.mPrefabPrefix[4] = "Artifacts/Artifact_D5_";
            this.mPrefabPrefix[5] = "Artifacts/Artifact_D6_";
            this.mPrefabPrefix[6] = "Artifacts/Artifact_D7_";
            this.mPrefabPrefix[7] = "Artifacts/Artifact_D8_";
            this.mPrefabPrefix[8] = "Artifacts/Artifact_D0_";
        }

        // Prefixes are tried in table order, ending with D0, and the first prefab found wins. If
        // none matches, mArt stays null and the error below is logged.
        for( int i = 0; i < this.mPrefabPrefix.Length; i++ )
        {
            this.mArt = Resources.Load<GameObject>( this.mPrefabPrefix[i] + _prefabName );
            if( this.mArt != null )
            {
                break;
            }
        }
        // create uncollecteds from the 'neutral' prefix
        this.mArtUncollected =  Resources.Load<GameObject>( "Artifacts/Artifact_D0_PickupNotCollected" );

        this.mDisplayName = _displayName;
        this.mDepth = _depth;

        if( this.mArt == null )
        {
            Debug.LogError( "Could not find a reference for prefab " + _prefabName );
        }


    }

    public void SetArtifactArt_inGame( GameObject _art )
    {
        this.mGameplayInstanceReference = _art;
        // A collectible artifact gets one sparkle, made on first attach and then moved to the
        // local origin of each new gameplay instance. A non-collectible one loses any sparkle it
        // had.
        if( this.mIsCollectible == true )
        {
            if( this.mGameplaySparkleInstanceReference == null )
            {
                this.mGameplaySparkleInstanceReference = ( GameObject )GameObject.Instantiate( ArtifactDefinition.mCollectibleSparkle );
            }
            this.mGameplaySparkleInstanceReference.transform.parent = this.mGameplayInstanceReference.transform;
            this.mGameplaySparkleInstanceReference.transform.localPosition = new Vector3( 0, 0, 0 );
        }
        else if( this.mGameplaySparkleInstanceReference != null )
        {
            GameObject.DestroyImmediate( this.mGameplaySparkleInstanceReference, true );
        }

        this.SetArtifactUnlockState( this.mIsUnlocked );
    }

    public void SetArtifactArt_summary( GameObject _art )
    {
        // An earlier, different summary instance is destroyed immediately; passing the same object
        // again keeps it.
        if( this.mSummaryInstanceReference != null &&
            this.mSummaryInstanceReference != _art )
        {
            GameObject.DestroyImmediate( this.mSummaryInstanceReference, true );
        }
        this.mSummaryInstanceReference = _art;
        
        this.SetArtifactUnlockState( this.mIsUnlocked );
    }

    public void SetArtifactUnlockState( bool _isUnlocked )
    {
        this.mIsUnlocked = _isUnlocked;
        bool showUncollected = true;

        // Gameplay art and sparkle stay visible unless the artifact is both collectible and
        // unlocked. A non-collectible one stays visible whatever mIsUnlocked holds.
        if( this.mIsCollectible == true &&
            this.mIsUnlocked == true )
        {
            showUncollected =  false;
        }

        if( this.mGameplayInstanceReference != null )
        {
            this.mGameplayInstanceReference.SetActive( showUncollected );
        }
        if( this.mGameplaySparkleInstanceReference != null )
        {
            this.mGameplaySparkleInstanceReference.SetActive( showUncollected );
        }
        if( this.mSummaryInstanceReference != null )
        {
            // The summary row receives the raw unlock flag, not showUncollected, and its object
            // must carry an ArtifactDisplayOnSummary component.
            this.mSummaryInstanceReference.GetComponent<ArtifactDisplayOnSummary>().SetArtifactUnlockState( this.mIsUnlocked );
        }
            
    }
}
