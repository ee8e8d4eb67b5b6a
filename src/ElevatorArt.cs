/*
 * Switches an elevator and its miner between an intact body, pre-drawn wreck art and physics
 * debris. Awake records the start pose of every Rigidbody2D child under three holders.
 * setArtToPartsMode restores those poses, then either freezes and hides the pieces or releases
 * them with random spin and a vertical launch speed. Each public state (reset, bust through the
 * top, crash at the bottom, explode going down) picks a parts mode and one art variant; brakes and
 * the held explosive are set separately.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElevatorArt : MonoBehaviour
{
    public GameObject mBrakeTopLeft;
    public GameObject mBrakeTopRight;
    public GameObject mBrakeBottomLeft;
    public GameObject mBrakeBottomRight;

    public GameObject mArtElevatorInTact;
    public GameObject mArtExplosiveInHand;

    public GameObject mArtElevatorSmashedAtBottom;
    public GameObject mArtElevatorExplodedGoingDown;

    public GameObject mElevatorPartsHolder;
    public GameObject mMinerPartsHolder;
    public GameObject mMinerRagDollPartsHolder;

    public GameObject mMinerIntact;

    /// <summary>
    /// Cached body of the whole elevator; its velocity drives movement while intact and seeds the
    /// debris speeds.
    /// </summary>
    private Rigidbody2D mIntactRidgedBody;

    /// <summary>
    /// Applied brakes sit 0.1 further inward than released ones, mirrored on each side.
    /// </summary>
    private static readonly float POS_BRAKE_L_ON = -0.15f;
    private static readonly float POS_BRAKE_L_OFF = -0.25f;

    private static readonly float POS_BRAKE_R_ON = 0.15f;
    private static readonly float POS_BRAKE_R_OFF = 0.25f;

    private static readonly bool SHOW_TRACES = true;
    private bool mBrakesApplied;
    
    /// <summary>
    /// The three list triples are parallel: one index gives a piece, its start local position and
    /// its start local rotation.
    /// </summary>
    private List<GameObject> mMinerParts;
    private List<Vector3> mMinerPartsLoc;
    private List<Quaternion> mMinerPartsRotation;
    private List<GameObject> mMinerRagDollParts;
    private List<Vector3> mMinerRagDollPartsLoc;
    private List<Quaternion> mMinerRagDollPartsRotation;
    private List<GameObject> mElevatorParts;
    private List<Vector3> mElevatorPartsLoc;
    private List<Quaternion> mElevatorPartsRotation;
    /// <summary>
    /// True while debris is in use; SetElevatorSpeed does nothing while it is set.
    /// </summary>
    public bool mElevatorIsInParts;

    void Awake()
    {
        this.mIntactRidgedBody = this.rigidbody2D;

        this.mMinerParts = new List<GameObject>();
        this.mMinerPartsLoc = new List<Vector3>();
        this.mMinerPartsRotation = new List<Quaternion>();
        // Children without a Rigidbody2D are skipped, because every kept piece later has its
        // rigidbody changed.
        if( this.mMinerPartsHolder )
        {
            for( int i = 0; i < this.mMinerPartsHolder.transform.childCount; i++ )
            {
                GameObject piece = this.mMinerPartsHolder.transform.GetChild( i ).gameObject;
                if( piece.GetComponent<Rigidbody2D>() != null )
                {
                    this.mMinerParts.Add( piece );
                    this.mMinerPartsLoc.Add( piece.transform.localPosition );
                    this.mMinerPartsRotation.Add( piece.transform.localRotation );
                }
            }
        }

        this.mMinerRagDollParts = new List<GameObject>();
        this.mMinerRagDollPartsLoc = new List<Vector3>();
        this.mMinerRagDollPartsRotation = new List<Quaternion>();
        if( this.mMinerRagDollPartsHolder )
        {
            for( int i = 0; i < this.mMinerRagDollPartsHolder.transform.childCount; i++ )
            {
                GameObject piece = this.mMinerRagDollPartsHolder.transform.GetChild( i ).gameObject;
                if( piece.GetComponent<Rigidbody2D>() != null )
                {
                    this.mMinerRagDollParts.Add( piece );
                    this.mMinerRagDollPartsLoc.Add( piece.transform.localPosition );
                    this.mMinerRagDollPartsRotation.Add( piece.transform.localRotation );
                }
            }
        }

        this.mElevatorParts = new List<GameObject>();
        this.mElevatorPartsLoc = new List<Vector3>();
        this.mElevatorPartsRotation = new List<Quaternion>();
        if( this.mElevatorPartsHolder )
        {
            for( int i = 0; i < this.mElevatorPartsHolder.transform.childCount; i++ )
            {
                GameObject piece = this.mElevatorPartsHolder.transform.GetChild( i ).gameObject;
                if( piece.GetComponent<Rigidbody2D>() != null )
                {
                    this.mElevatorParts.Add( piece );
                    this.mElevatorPartsLoc.Add( piece.transform.localPosition );
                    this.mElevatorPartsRotation.Add( piece.transform.localRotation );
                }
            }
        }

        // Forcing true makes the reset's switch to false count as a change, so at startup the
        // pieces really are restored, hidden and made kinematic.
        this.mElevatorIsInParts = true;
        this.ResetElevatorToStartOfGame();
        // The same approach for the brakes: the recorded state is set opposite to the request, so
        // ChangeBrakeState writes the positions.
        this.mBrakesApplied = false;
        this.ChangeBrakeState( true );
    }

    public void SetElevatorSpeed( float _speed )
    {
        if( this.mElevatorIsInParts == false )
        {
            // Only vertical speed is given; any horizontal velocity is replaced by 0.
            this.mIntactRidgedBody.velocity = new Vector2( 0, _speed );
        }
    }

    public void ResetElevatorToStartOfGame()
    {
        // Back to intact mode. The rag doll holder is hidden separately below, because leaving
        // parts mode does not touch it.
        this.setArtToPartsMode( false, 0, 0, 0, false, false );
        
        // After a reset the body is kinematic, has no collider and no spin.
        this.mIntactRidgedBody.isKinematic = true;
        this.mIntactRidgedBody.collider2D.enabled = false;
        this.mIntactRidgedBody.angularVelocity = 0.0f;

        this.mIntactRidgedBody.velocity = new Vector2( 0, 0 );

        this.mArtElevatorInTact.SetActive( true );
        this.mArtElevatorSmashedAtBottom.SetActive( false );
        this.mArtElevatorExplodedGoingDown.SetActive( false );

        this.mMinerRagDollPartsHolder.SetActive( false );

    }

    public void BustThroughTop()
    {
        // Debris takes the body's current vertical speed v, each piece varying by up to 0.1 v,
        // with spin up to 100 either way; at v = 5 pieces launch between 4.5 and 5.5. The rag doll
        // is used instead of the miner pieces. The speed is read here before the lines below zero
        // it.
        this.setArtToPartsMode( true, this.mIntactRidgedBody.velocity.y, this.mIntactRidgedBody.velocity.y * .1f, 100, false , true );

        this.mIntactRidgedBody.collider2D.enabled = false;
        this.mIntactRidgedBody.velocity = new Vector2( 0, 0 );

        this.mArtElevatorInTact.SetActive( false );
        this.mArtElevatorSmashedAtBottom.SetActive( false );
        this.mArtElevatorExplodedGoingDown.SetActive( false );
    }

    public void CrashElevatorAtBottom()
    {
        // Pieces rebound at 0.3 of the impact speed with a spread of the same size: for v = -10
        // the base is 3 and each piece gets 0 to 6. Miner pieces are used; the rag doll is not.
        this.setArtToPartsMode( true, this.mIntactRidgedBody.velocity.y * -.3f, this.mIntactRidgedBody.velocity.y * .3f, 100, true , false );
        
        this.mIntactRidgedBody.isKinematic = true;
        // Unlike the other states, the collider stays on here while the body remains kinematic.
        this.mIntactRidgedBody.collider2D.enabled = true;

        this.mIntactRidgedBody.velocity = new Vector2( 0, 0 );

        this.mArtElevatorInTact.SetActive( false );
        this.mArtElevatorSmashedAtBottom.SetActive( true );
        this.mArtElevatorExplodedGoingDown.SetActive( false );
    }

    public void ExplodeElevatorGoingDown()
    {
        // No debris: the explosion shows only through its art, and the body is stopped.
        this.setArtToPartsMode( false, 0, 0, 0, false, false );

        this.mIntactRidgedBody.isKinematic = true;
        this.mIntactRidgedBody.collider2D.enabled = false;

        this.mIntactRidgedBody.velocity = new Vector2( 0, 0 );

        this.mArtElevatorInTact.SetActive( false );
        this.mArtElevatorSmashedAtBottom.SetActive( false );
        this.mArtElevatorExplodedGoingDown.SetActive( true );
    }

    private void setArtToPartsMode( bool _isInParts, float _verticalSpeedOfParts, float _fluctuationSpeed, float _fluctuationRotation,bool _includeMinerParts,bool _includeMinerRagDollParts )
    {
        // Acts only on a real change, so repeated calls in the same mode do not reset pieces
        // mid-flight.
        if( _isInParts != this.mElevatorIsInParts )
        {
            this.mElevatorIsInParts = _isInParts;

            for( int i = 0; i < this.mMinerParts.Count; i++ )
            {
                Vector2 speed = new Vector2( 0, _verticalSpeedOfParts + Random.Range( -_fluctuationSpeed, _fluctuationSpeed ) );
                float rotation = Random.Range( -_fluctuationRotation, _fluctuationRotation );


                GameObject piece = this.mMinerParts[i];

                // Miner pieces are visible only when in parts and requested, but they are reset
                // and given speed either way.
                piece.SetActive( this.mElevatorIsInParts && _includeMinerParts);

                piece.rigidbody2D.velocity = speed;
                piece.rigidbody2D.angularVelocity = rotation;

                piece.transform.localPosition = this.mMinerPartsLoc[i];
                piece.transform.localRotation = this.mMinerPartsRotation[i];

                // Kinematic outside parts mode, so hidden pieces stay at their restored poses.
                piece.rigidbody2D.isKinematic = !this.mElevatorIsInParts;
            }
                
            for( int i = 0; i < this.mElevatorParts.Count; i++ )
            {
                Vector2 speed = new Vector2( 0, _verticalSpeedOfParts + Random.Range( -_fluctuationSpeed, _fluctuationSpeed ) );
                float rotation = Random.Range( -_fluctuationRotation, _fluctuationRotation );

                GameObject piece = this.mElevatorParts[i];
                // Elevator pieces always follow the mode, with no include flag.
                piece.SetActive( this.mElevatorIsInParts );
                piece.rigidbody2D.velocity = speed;
                piece.rigidbody2D.angularVelocity = rotation;

                piece.transform.localPosition = this.mElevatorPartsLoc[i];
                piece.transform.localRotation = this.mElevatorPartsRotation[i];

                piece.rigidbody2D.isKinematic = !this.mElevatorIsInParts;
            }

            // Without the rag doll request the method ends here, leaving the rag doll holder and
            // its pieces as they were.
            if( _includeMinerRagDollParts == false )
            {
                return;
            }
            this.mMinerRagDollPartsHolder.SetActive( true );
            for( int i = 0; i < this.mMinerRagDollParts.Count; i++ )
            {
                // Rag doll pieces all get the same vertical speed; only their spin varies.
                Vector2 speed = new Vector2( 0, _verticalSpeedOfParts );
                float rotation = Random.Range( -_fluctuationRotation, _fluctuationRotation );

                GameObject piece = this.mMinerRagDollParts[i];
                piece.SetActive( this.mElevatorIsInParts && _includeMinerRagDollParts );
                piece.rigidbody2D.velocity = speed;
                piece.rigidbody2D.angularVelocity = rotation;

                piece.transform.localPosition = this.mMinerRagDollPartsLoc[i];
                piece.transform.localRotation = this.mMinerRagDollPartsRotation[i];

                piece.rigidbody2D.isKinematic = !this.mElevatorIsInParts;
            }
        }
    }

    public void ChangeBrakeState( bool _breaksApplied )
    {
        // Positions are written only on a change, and each brake keeps its y and z.
        if( _breaksApplied != this.mBrakesApplied )
        {
            this.mBrakesApplied = _breaksApplied;

            // let's just throw the initialization of this in here.
            Vector3 brakePos = this.mBrakeTopLeft.transform.localPosition;
            brakePos.x = ( this.mBrakesApplied == true ? ElevatorArt.POS_BRAKE_L_ON : ElevatorArt.POS_BRAKE_L_OFF );
            this.mBrakeTopLeft.transform.localPosition = brakePos;
            
            brakePos = this.mBrakeBottomLeft.transform.localPosition;
            brakePos.x = ( this.mBrakesApplied == true ? ElevatorArt.POS_BRAKE_L_ON : ElevatorArt.POS_BRAKE_L_OFF );
            this.mBrakeBottomLeft.transform.localPosition = brakePos;

            brakePos = this.mBrakeTopRight.transform.localPosition;
            brakePos.x = ( this.mBrakesApplied == true ? ElevatorArt.POS_BRAKE_R_ON : ElevatorArt.POS_BRAKE_R_OFF );
            this.mBrakeTopRight.transform.localPosition = brakePos;

            brakePos = this.mBrakeBottomRight.transform.localPosition;
            brakePos.x = ( this.mBrakesApplied == true ? ElevatorArt.POS_BRAKE_R_ON : ElevatorArt.POS_BRAKE_R_OFF );
            this.mBrakeBottomRight.transform.localPosition = brakePos;
        }
    }

    public Vector3 getLocationOfExplosive()
    {
        // returns the world position of the explosive which is being held in the miners hand
        // so it can be used during lerping between hand and tunnel
        Vector3 holdingPos = this.mArtExplosiveInHand.transform.position;
        // Fixed offset from the hand-held explosive's world position.
        holdingPos.x += .3f;
        holdingPos.y += .5f;

        return holdingPos;
    }

    public void setVisibleOfExplosive( bool _isVisible )
    {
        this.mArtExplosiveInHand.SetActive( _isVisible );
    }

	private static void devTrace( string _stringToTrace )
	{
		// Logs only while SHOW_TRACES is true, and SHOW_TRACES is read-only and set to true.
		if( ElevatorArt.SHOW_TRACES == true )
		{
			Debug.Log( _stringToTrace );
		}
	}
}
