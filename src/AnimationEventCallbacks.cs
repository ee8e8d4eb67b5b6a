/*
 * Offers public methods that destroy this whole GameObject or stop its legacy Animation component.
 */
using UnityEngine;

public class AnimationEventCallbacks : MonoBehaviour {

	private static readonly bool	SHOW_TRACES = true;
	
	

	// --- PUBLIC ()
	public void DestroySelf (){
		Destroy (this.gameObject);
	}
	
	public void StopAnimation (){
		this.animation.Stop ();
	}
	
	
	static void devTrace (string _stringToTrace){
		if(SHOW_TRACES){
			Debug.Log (_stringToTrace);
		}
	}
}
