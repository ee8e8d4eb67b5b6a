/*
 * Builds and runs a vertically scrolling summary screen. init stacks 30 background tiles and one
 * row per collectible artifact, alternating sides, and hands each row to its ArtifactDefinition so
 * later unlock changes reach it. It then fills the stat labels through DrawUpdatedState. OnTapDown
 * and OnTapUp switch Update between following the pointer and coasting on a damped velocity, and
 * both are clamped to a range derived from the row count. Setting the static NEED_TO_RECREATE_LIST
 * makes the next DrawUpdatedState rebuild everything first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArtifactAndStatsDisplay : MonoBehaviour
{
    public UILabel TextMaxDepth;
	public UILabel TextMinersKilled;
	public UILabel TextExplosions;
	public UILabel TextArtifactsCollected;
	public GameObject BackgroundHolder;
    public GameObject ArtifactGroupHolder;
    public GameObject PrefabArtifactBackground;
    public GameObject PrefabArtifactGroup;

	private static readonly bool SHOW_TRACES = true;
	
    /// <summary>
    /// Background tiles go downward from here, one step per index: tile 0 sits at y -2.12 and tile
    /// 29 at -2.12 + 29 × -0.95 = -29.67.
    /// </summary>
    private static readonly Vector3 LOC_BACKGROUND_START = new Vector3( 0f, -2.12f, 0f );
    private static readonly Vector3 LOC_BACKGROUND_OFFSET = new Vector3( 0f, -0.95f, 0f );

    /// <summary>
    /// Collectible row k (counting from 1) sits at y -0.9 + (k - 1) × -0.32, so the third row lands
    /// at -1.54.
    /// </summary>
    private static readonly Vector3 LOC_ARTIFACT_START = new Vector3( 0f, -0.9f, 0f );
    private static readonly Vector3 LOC_ARTIFACT_OFFSET = new Vector3( 0f, -0.32f, 0f );
    
    /// <summary>
    /// Per-frame multiplier applied to the coasting velocity after release; see Update.
    /// </summary>
    private static readonly float SCROLL_DAMP = 0.9f;
    private static readonly float SCROLL_RATIO_MULTIPLIER = 2.97f;
    /// <summary>
    /// Reference screen height used in OnTapDown to normalise pointer movement across screen sizes.
    /// </summary>
    private static readonly int SCREEN_HEIGHT_DEFAULT = 689;

    /// <summary>
    /// Pointer-to-scroll factor; this starting value is replaced at every OnTapDown.
    /// </summary>
    private float mScrollRatio = SCROLL_RATIO_MULTIPLIER;

    private List<GameObject> mBackgroundList;
    private float mMinScrollY;
    private float mMaxScrollY;

    private bool mIsDragging;
    private bool mIsFinishingDrag;
    private Vector3 mTapLocationStart;
    private Vector3 mBackgroundLocationStart;

    private float mVelocityOfDrag;
    /// <summary>
    /// Rolling history of the last four clamped scroll positions, oldest at index 0, used to
    /// estimate the release velocity.
    /// </summary>
    private float[] mLastDragLocation;

    /// <summary>
    /// Static request flag read by DrawUpdatedState; any code can set it to force init to run
    /// again, and init clears it.
    /// </summary>
    public static bool NEED_TO_RECREATE_LIST = false;
	 //======================================================
	 void Start()
	 {
		 devTrace( "ArtifactAndStatsDisplay.Start()" );
		 
	     init();
	 }

    void init()
    {
        // On a rebuild the old background tiles are destroyed before new ones are made. Old
        // artifact rows are removed by ArtifactDefinition.SetArtifactArt_summary when new rows
        // replace them.
        if( this.mBackgroundList == null )
        {
            this.mBackgroundList = new List<GameObject>();
        }
        else
        {
            for( int i = 0; i < this.mBackgroundList.Count; i++ )
            {
                Object.Destroy( this.mBackgroundList[i] );
            }
            this.mBackgroundList.Clear();
        }

        // setup the backgrounds
        int numBackgrounds = 30;
        for( int i = 0; i < numBackgrounds; i++ )
        {
            GameObject background =  ( GameObject )Instantiate( this.PrefabArtifactBackground );
            background.transform.parent = this.BackgroundHolder.transform;
            Vector3 bgLoc = ArtifactAndStatsDisplay.LOC_BACKGROUND_START +
                            ( ArtifactAndStatsDisplay.LOC_BACKGROUND_OFFSET * i );
            background.transform.localPosition = bgLoc;

            this.mBackgroundList.Add( background );
        }

        // setup the artifact groups
        ArtifactDisplayOnSummary artifactGroup;
        List<ArtifactDefinition> m_ArtifactList = GroundAndArtifactManager.Instance.GetFullArtifactList();
        int numArtifacts = m_ArtifactList.Count;
        int numCollectibleArtifacts = 0;
        bool leftSide = true;
        for( int i = 0; i < numArtifacts; i++ )
        {
            // Only collectible artifacts get a row, and placement uses the running collectible
            // count, so skipped entries leave no gaps.
            if( m_ArtifactList[i].mIsCollectible == true )
            {
                numCollectibleArtifacts++;
                
                GameObject artifact =  ( GameObject )Instantiate( this.PrefabArtifactGroup );
                artifactGroup = artifact.GetComponent<ArtifactDisplayOnSummary>();
                artifact.transform.parent = this.ArtifactGroupHolder.transform;
                Vector3 artifactLoc = ArtifactAndStatsDisplay.LOC_ARTIFACT_START +
                                      ( ArtifactAndStatsDisplay.LOC_ARTIFACT_OFFSET * ( numCollectibleArtifacts - 1 ) );
                artifact.transform.localPosition = artifactLoc;
                artifactGroup.SetArtifact( m_ArtifactList[i], leftSide );
                // Sides alternate per placed row, starting on the left: rows 1, 3 and 5 go left,
                // rows 2 and 4 go right.
                leftSide = !leftSide;

                // Registering the row lets the definition destroy its previous summary row and
                // push later unlock changes into this one.
                m_ArtifactList[i].SetArtifactArt_summary( artifact );
            }
            else
            {
                // Passing null drops and destroys any row left from an earlier build for an
                // artifact that is not collectible now.
                m_ArtifactList[i].SetArtifactArt_summary( null );
            }
        }

        // set drag values
        this.mIsDragging = false;
        this.mIsFinishingDrag = false;
        this.mLastDragLocation = new float[4];

        this.mMinScrollY = 0.0f;
        // The minimum is the starting position and the maximum comes from the row layout. With 10
        // collectible rows: -0.9 + 8 × -0.32 = -3.46, negated and scaled by a local y scale of 1
        // to 3.46, so the content can move up by at most 3.46.
        this.mMaxScrollY = ArtifactAndStatsDisplay.LOC_ARTIFACT_START.y + ( ( numCollectibleArtifacts - 2 ) * ArtifactAndStatsDisplay.LOC_ARTIFACT_OFFSET.y  );
        this.mMaxScrollY *= -this.gameObject.transform.localScale.y;

        // Cleared before DrawUpdatedState so that call does not send control back into init.
        NEED_TO_RECREATE_LIST = false;

        DrawUpdatedState();

    }

    void Update()
    {

        if( this.mIsDragging )
        {
            // Dragging is absolute: the offset from the press point is applied to the position
            // saved at OnTapDown, not accumulated frame by frame.
            Vector3 tapMovement = Input.mousePosition - this.mTapLocationStart;
            
            Vector3 backgroundLoc = this.mBackgroundLocationStart;
            backgroundLoc.y += tapMovement.y * this.mScrollRatio;
            backgroundLoc.y = Mathf.Min( this.mMaxScrollY, Mathf.Max( this.mMinScrollY, backgroundLoc.y ) );
            
            // Shift the history one slot toward index 0 and append this frame's clamped position,
            // keeping exactly four samples.
            for( int i = 0; i < this.mLastDragLocation.Length - 1; i++ )
            {
                this.mLastDragLocation[i] = this.mLastDragLocation[i + 1];
            }
            this.mLastDragLocation[this.mLastDragLocation.Length - 1] = backgroundLoc.y;

            // The oldest sample minus the current position, divided by this frame's time, is
            // positive when the content moved down. Coasting subtracts it, so the motion continues
            // in the same direction.
            this.mVelocityOfDrag = ( this.mLastDragLocation[0] - backgroundLoc.y ) / Time.deltaTime;
                
            this.gameObject.transform.localPosition = backgroundLoc;
        }
        else if( this.mIsFinishingDrag == true )
        {
            // Velocity loses 10% each frame, and coasting stops once its magnitude falls below
            // 0.1. Starting from 10 that takes 44 frames, since 10 × 0.9^44 ≈ 0.097.
            this.mVelocityOfDrag *= ArtifactAndStatsDisplay.SCROLL_DAMP;
            if( this.mVelocityOfDrag < 0.1f && this.mVelocityOfDrag > -0.1f )
            {
                this.mIsFinishingDrag = false;
                this.mVelocityOfDrag = 0.0f;
            }
            else
            {
                Vector3 backgroundLoc = this.gameObject.transform.localPosition;
                backgroundLoc.y -= this.mVelocityOfDrag * Time.deltaTime;
                // Coasting uses the same clamp as dragging, so the position holds at either end
                // while the velocity decays.
                backgroundLoc.y = Mathf.Min( this.mMaxScrollY, Mathf.Max( this.mMinScrollY, backgroundLoc.y ) );
                
                this.gameObject.transform.localPosition = backgroundLoc;
            }
        }
    }

    public void OnTapDown()
    {
        devTrace( "ArtifactCollectedGroup.OnTapDown () " );

        this.mTapLocationStart = Input.mousePosition;
        this.mBackgroundLocationStart = this.gameObject.transform.localPosition;

        this.mIsDragging = true;
        this.mIsFinishingDrag = false;

        // Seeding every slot with the current position means a tap without movement releases with
        // zero velocity.
        for( int i = 0; i < this.mLastDragLocation.Length; i++ )
        {
            this.mLastDragLocation[i] = this.gameObject.transform.localPosition.y;
        }

        // Scales pointer movement to scroll distance. With an orthographic size of 1 on a
        // 689-pixel-high screen the ratio is 2.97; on a 1378-pixel screen it halves to 1.485, so
        // the same fraction of screen height scrolls the same distance.
        this.mScrollRatio = ArtifactAndStatsDisplay.SCROLL_RATIO_MULTIPLIER * CameraManager.Instance.UICamera.orthographicSize * ( (float)ArtifactAndStatsDisplay.SCREEN_HEIGHT_DEFAULT / Screen.height );
    }

    public void OnTapUp()
    {
        this.mIsDragging = false;
        // Releasing hands the velocity from the last drag frame to the coasting branch of Update.
        this.mIsFinishingDrag = true;
    }

    public void DrawUpdatedState()
    {
        // Rebuild first when requested; init itself calls back here after clearing the flag.
        if( ArtifactAndStatsDisplay.NEED_TO_RECREATE_LIST == true )
        {
            this.init();
        }
		TextMaxDepth.text = Gameplay.mStatMaxTunnelDepth.ToString();
		TextMinersKilled.text = Gameplay.mStatMinersKilled.ToString();
		TextExplosions.text = Gameplay.mStatBombExploded.ToString();
        
        // With 3 of 12 collected this reads "3 of 12", then "Hard Hats" and "Collected" on their
        // own lines.
        TextArtifactsCollected.text = GroundAndArtifactManager.Instance.GetNumberOfCollectedArtifacts().ToString() 
            + " of " + GroundAndArtifactManager.Instance.GetNumberOfCollectibleArtifacts().ToString()
            + "\nHard Hats\nCollected";
    }

    /// <summary>
    /// Logs only while SHOW_TRACES is true, and SHOW_TRACES is read-only and set to true.
    /// </summary>
    private static void devTrace( string _stringToTrace )
	{
		if( ArtifactAndStatsDisplay.SHOW_TRACES == true )
		{
			Debug.Log( _stringToTrace );
		}
	}
}
