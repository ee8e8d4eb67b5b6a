/*
 * Holds a banner-ad singleton whose static methods return early when no instance is registered.
 * Start calls init and then LoadBanner, while ShowBanner and HideBanner check the instance and log
 * through devTrace, which prints only when SHOW_TRACES is true.
 */
using UnityEngine;

public class AdManagerForAdmob : MonoBehaviour {
	
	private static readonly bool	SHOW_TRACES 					= false;
	
	// SINGLETON
	private static AdManagerForAdmob		mInstance;
	
	
	
    // --- ADMOB
    private static readonly string ADMOB_PUBLISHER_ID_IOS 			= "YOUR_ADMOB_PUBLISHER_ID";
    private static readonly string ADMOB_PUBLISHER_ID_ANDROID 		= "YOUR_ADMOB_PUBLISHER_ID";
    private static readonly string ADMOB_ADUNIT_ID_IOS				= "YOUR_ADMOB_ADUNIT_ID_IOS";
    private static readonly string ADMOB_ADUNIT_ID_ANDROID			= "YOUR_ADMOB_ADUNIT_ID_ANDROID";
	
	
	
    // --- MONOBEHAVIOUR
    void Awake () {
		// Whichever instance wakes last becomes the one the static methods check.
		mInstance = this;
    }
	
    void Start(){
		// Unity's overloaded == also treats a destroyed instance as null, so setup is skipped if
		// the registered instance was destroyed.
		if(mInstance == null){return;}
		
		init ();
		
		LoadBanner ();
    }
	
	
	
	// --- PUBLIC
	void init (){
		devTrace ("AdManagerForAdmob.init() :: init and add test devices");
		
		if(mInstance == null){return;}
	}
    
	
	public static void LoadBanner (){
	}
	
	public static void ShowBanner (){
		if(mInstance == null){return;}
		
		devTrace ("AdManagerForAdmob.ShowBanner () :: ");
	}
	
	public static void HideBanner (){
		if(mInstance == null){return;}
		
		devTrace ("AdManagerForAdmob.HideBanner () :: ");
	}
	
	
    
    // --- PRIVATE
	static void devTrace (string _stringToTrace){
		if(SHOW_TRACES){
			Debug.Log (_stringToTrace);
		}
	}
}
