using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance;

    private static readonly bool SHOW_TRACES = true;

    public float gameplayCameraInitialSize;
    public Camera gameplayCamera;

    public float UICameraInitialSize;
    public Camera UICamera;

#if UNITY_IPHONE || UNITY_ANDROID || UNITY_WP8
    public static bool IS_WEB_PLAYER = false;
#else
    public static bool IS_WEB_PLAYER = true;
#endif
    
	//======================================================
	 void Start()
	 {
        CameraManager.Instance = this;
	 }
    
    //======================================================
    void Awake()
    {
        float screenResizeRatio = (float)Screen.height/Screen.width;
        
        float cameraSize = this.gameplayCameraInitialSize;
        cameraSize *= screenResizeRatio;
        if( this.gameplayCamera != null )
        {
            this.gameplayCamera.orthographicSize = cameraSize;
        }

        cameraSize = this.UICameraInitialSize;
        cameraSize *= screenResizeRatio;
        if( this.UICamera != null )
        {
            this.UICamera.orthographicSize = cameraSize;
        }
    }

	//=======================================================================
	 private static void devTrace( string _stringToTrace )
	{
		if( CameraManager.SHOW_TRACES == true )
		{
			Debug.Log( _stringToTrace );
		}
	}
}
