/*
 * Shows one artifact row on the summary screen. SetArtifact makes fresh collected and uncollected
 * art instances under the holder, places the depth label on the requested side, and mirrors the
 * holder and pointer when needed. SetArtifactUnlockState then shows exactly one of the two
 * instances. SetArtifact must run first, because SetArtifactUnlockState uses both instances
 * without checks.
 */
using UnityEngine;

public class ArtifactDisplayOnSummary : MonoBehaviour
{
    public GameObject ArtifactHolder;
    public GameObject ArtifactPointer;
    public UILabel TextDepth;

	private static readonly bool SHOW_TRACES = true;
    

    private static readonly Vector3 DEPTH_ON_RIGHT = new Vector3( -0.05f, 0.015f, -1f );
    private static readonly Vector3 DEPTH_ON_LEFT = new Vector3( 0.05f, 0.015f, -1f );

    public bool CanBeCollected = false;

    private ArtifactDefinition ArtifactDef;
    private GameObject ArtArtifact;
    private GameObject ArtArtifactUncollected;


    /// <summary>
    /// Destroys both art instances and drops the definition; the row object itself stays.
    /// </summary>
    public void Dispose()
	{
        if( this.ArtArtifact != null )
        {
            Destroy( this.ArtArtifact );
        }
        if( this.ArtArtifactUncollected != null )
        {
            Destroy( this.ArtArtifactUncollected );
        }
        this.ArtifactDef = null;
	}

    public void SetArtifact( ArtifactDefinition _artifact, bool _onLeft )
    {

        this.ArtifactDef = _artifact;

        if( this.ArtArtifact != null )
        {
            Destroy( this.ArtArtifact );
        }

        if( this.ArtArtifactUncollected != null )
        {
            Destroy( this.ArtArtifactUncollected );
        }

        this.ArtArtifact = ( GameObject )Instantiate( this.ArtifactDef.mArt );
        this.ArtArtifact.transform.parent = this.ArtifactHolder.transform;
        this.ArtArtifact.transform.localPosition = new Vector3();
        this.ArtArtifact.transform.localScale = new Vector3( 1f,1f,1f );
        // Layer 5 is Unity's built-in UI layer. Only direct children are moved onto it, not deeper
        // descendants.
        this.ArtArtifact.layer = 5;
        for( int i = 0; i < this.ArtArtifact.transform.childCount; i++ )
        {
            this.ArtArtifact.transform.GetChild(i).gameObject.layer = 5;
        }

        this.ArtArtifactUncollected = ( GameObject )Instantiate( this.ArtifactDef.mArtUncollected );
        this.ArtArtifactUncollected.transform.parent = this.ArtifactHolder.transform;
        this.ArtArtifactUncollected.transform.localPosition = new Vector3();
        this.ArtArtifactUncollected.transform.localScale = new Vector3( 1f,1f,1f );
        this.ArtArtifactUncollected.layer = 5;

        // New rows start as uncollected; SetArtifactArt_summary pushes the real state right after
        // in init.
        this.SetArtifactUnlockState( false );

        // Flip only when the holder's x sign disagrees with the side, and left wants a negative x.
        // A holder at x 0.4 asked for the left moves to -0.4 and the pointer's x scale is negated;
        // asking for the left again leaves it alone.
        bool flip = false;
        if( _onLeft == true &&
            this.ArtifactHolder.transform.localPosition.x > 0f )
        {
            flip = true;
        }
        else if( _onLeft == false &&
                 this.ArtifactHolder.transform.localPosition.x < 0f )
        {
            flip = true;
        }

        this.TextDepth.pivot = ( _onLeft == true ? UIWidget.Pivot.Left : UIWidget.Pivot.Right );
        this.TextDepth.transform.localPosition = ( _onLeft == true ? ArtifactDisplayOnSummary.DEPTH_ON_LEFT : ArtifactDisplayOnSummary.DEPTH_ON_RIGHT );

        if( flip == true )
        {
            Vector3 holderScale = this.ArtifactHolder.transform.localPosition;
            holderScale.x *= -1.0f;
            this.ArtifactHolder.transform.localPosition = holderScale;

            holderScale = this.ArtifactPointer.transform.localScale;
            holderScale.x *= -1.0f;
            this.ArtifactPointer.transform.localScale = holderScale;
        }
    }

    public void SetArtifactUnlockState( bool _isUnlocked )
    {
        if( this.ArtifactDef != null )
        {
            // The depth label is the definition depth times Gameplay.DEPTH_TO_READOUT_RATIO,
            // rounded to a whole number.
            this.TextDepth.text = Mathf.RoundToInt( this.ArtifactDef.mDepth * Gameplay.DEPTH_TO_READOUT_RATIO ).ToString();
        }

        this.ArtArtifact.SetActive(  _isUnlocked );
        this.ArtArtifactUncollected.SetActive(  !_isUnlocked );
    }

    private static void devTrace( string _stringToTrace )
		{
        if( ArtifactDisplayOnSummary.SHOW_TRACES == true )
			{
            Debug.Log( _stringToTrace );
			}
		}
}
