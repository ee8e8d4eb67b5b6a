/*
 * Places the assigned main camera at a fixed launch position when the scene starts, and logs the
 * call to the Unity console through a local trace helper.
 */
using UnityEngine;

public class GameplayPreloader : MonoBehaviour
{
	#region CONSTANTS
	/// <summary>
	/// Set to false to silence every devTrace call in this class; being static readonly, it can
	/// only be changed here.
	/// </summary>
	private static readonly bool SHOW_TRACES = true;

	// +--- DEFINES ------------------------------
	public static readonly Vector3 POS_CAMERA_LAUNCH = new Vector3( 0, 29, -10 ); 

	#endregion
	#region HOOKUPS
	public	Camera						mMainCamera;
	public GameObject					mBlackCover;
	#endregion

	#region RUNTIME VARIABLES
	#endregion

  #region FRAMEWORK STANDARDS
	//_/_/_/_/_/_/_/_/ FRAMEWORK STANDARDS _/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/

	//_/_/_/_/_/_/_/_/ AWAKE _/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/
	void Awake() 
	{
	}

	//_/_/_/_/_/_/_/_/ START _/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/
	void Start() 
	{
		devTrace( "GameplayPreloader.Start()" );

		// localPosition is relative to the camera's parent, so (0, 29, -10) is a world position
		// only if the camera has no parent; mMainCamera must be assigned in the Inspector or this
		// line throws.
		mMainCamera.transform.localPosition = POS_CAMERA_LAUNCH;
	}
	#endregion
  #region LOGIC METHODS
	//_/_/_/_/_/_/_/_/ LOGIC METHODS _/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/
	#endregion
	#region UTILITIES
	//_/_/_/_/_/_/_/_/ UTILITIES _/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/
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
