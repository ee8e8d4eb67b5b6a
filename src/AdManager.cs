/*
 * Holds a scene singleton that keeps ad state in static fields: when an ad was last shown, whether
 * one is loading, cached or on screen, and a pending completion callback. Awake registers the
 * instance and resets that state, ShowAdIfReady and the private AdClosed update the timestamp and
 * display flag, and AdClosed runs and clears the stored callback. Other code reads the state
 * through Instance and AdIsDisplayed.
 */
using UnityEngine;

public class AdManager : MonoBehaviour {
	
	private static readonly bool			SHOW_TRACES = false;
	
	// SINGLETON
	private static AdManager				mInstance;
    
	
	
    // --- CHARTBOOST
    private static readonly string CHARTBOOST_APP_ID 				= "unexpected_platform";
    private static readonly string CHARTBOOST_APP_SIGNATURE 		= "unexpected_platform";
    
    private static readonly float DURATION_BETWEEN_AD_SHOWINGS		= 180.0f;
	
	
	
	public static AdManager Instance { get { return mInstance; } }
	
    /// <summary>
    /// Measured with realtimeSinceStartup, which keeps counting while Time.timeScale is zero.
    /// </summary>
    private static float mTimeLastShowedAd;
    private static bool mIsAdLoadingStarted = false;
    private static bool mIsAdCached = false;  
    private static bool mAdIsDisplayed = false;  
    private System.Action mCallbackWhenAdComplete;
    
	
	public static bool	AdIsDisplayed { get { return mAdIsDisplayed; } }
	
	
    
    // --- MONOBEHAVIOUR
    void Awake () {
		// The last instance to wake replaces any earlier one, with no duplicate check.
		mInstance = this;
		
        mTimeLastShowedAd = Time.realtimeSinceStartup;
		
        mIsAdLoadingStarted = false;
        mIsAdCached = false;
		
        mAdIsDisplayed = false;
    }
	
    void Start () {
        mTimeLastShowedAd = Time.realtimeSinceStartup;
    }
    
    void OnEnable(){
        
    }

    void OnDisable(){
        
    }

    
	
    // --- PUBLIC
    public bool ShowAdIfReady (System.Action _callback){
        bool success = false;
        
        mAdIsDisplayed = false;
        
        if(success){
            mTimeLastShowedAd = Time.realtimeSinceStartup;
            mIsAdCached = false;
			
            devTrace ("-----AdManager.ShowAdIfReady () :: AdIsDisplayed :: " + mAdIsDisplayed);
        }
        
        return success;
    }
    
    
    
    private void AdClosed (){
        mTimeLastShowedAd = Time.realtimeSinceStartup;
        
        if(mCallbackWhenAdComplete != null){
            // Clears the field before invoking, so a callback that stores a new callback keeps it,
            // and a re-entrant close cannot run the old one twice.
            System.Action Temp = mCallbackWhenAdComplete;
            mCallbackWhenAdComplete = null;
            Temp ();
        }
        
        // Cleared only after the callback, so the callback still sees AdIsDisplayed at its prior
        // value.
        mAdIsDisplayed = false;
    }
	
    
    
    // --- PRIVATE
	static void devTrace (string _stringToTrace){
		if(SHOW_TRACES){
			Debug.Log (_stringToTrace);
		}
	}
    
}
