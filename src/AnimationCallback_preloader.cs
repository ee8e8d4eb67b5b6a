/*
 * Loads scene index 1 as soon as its data can be loaded. Update polls each frame and calls
 * LoadLevel once, guarded by HasCalledLaunch.
 */
using UnityEngine;

public class AnimationCallback_preloader : MonoBehaviour {

	private static readonly bool	SHOW_TRACES = true;
	
	
	private bool		ReadyToLaunch;
	private	bool		HasCalledLaunch;
	
	
	void Awake () {
		ReadyToLaunch = true;
		HasCalledLaunch = false;
	}
	
	
	void Update () {
		if(ReadyToLaunch && !HasCalledLaunch && Application.CanStreamedLevelBeLoaded (1)){
			Application.LoadLevel (1);
			// Stops repeated loads during frames before the new scene replaces this one.
			HasCalledLaunch = true;
		}
	}
	
	
	
	// --- PUBLIC ()
	public void StartGame (){
		devTrace ("AnimationCallback_preloader.StartGame()");
		
		ReadyToLaunch = true;
	}
	
	
	static void devTrace (string _stringToTrace){
		if(SHOW_TRACES){
			Debug.Log (_stringToTrace);
		}
	}

}
