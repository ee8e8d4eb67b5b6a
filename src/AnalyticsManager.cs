/*
 * Forwards gameplay events to Analytics.gua under one fixed category. Awake keeps the first
 * instance alive across scene loads, destroys any later duplicate's whole GameObject, and stamps
 * the app version onto the Analytics component and Analytics.gua. The static Track methods build
 * an action name from the enum value plus a ' - START', ' - END' or ' - key' suffix and send one
 * hit per name.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour {
	
	public static AnalyticsManager 	Instance;
	private static Analytics		AnalyticsPlugin;
	
	
	public enum EventID { ViewStats, EndGame_CrashBottom, EndGame_CrashTop, EndGame_Fuse, Collected_Item, Bomb_Pickup, Bomb_Explode, Mute_Sounds, Unmute_Sounds, Click_availableOnIOS, Click_availableOnAndroid };
	public enum	TimedEventID { PlayGame };
	
	private static string	GaCategory = "Mineshaft";
	
	
	
	// --- MONOBEHAVIOURS
	void Awake () {
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad (this);
			
			AnalyticsPlugin = this.gameObject.GetComponent<Analytics>();
			if(AnalyticsPlugin != null){
				AnalyticsPlugin.appVersion = Gameplay.VERSION;
				// The shared sender gets a URL-escaped copy of the version, while the component
				// keeps the raw string.
				Analytics.gua.appVersion = WWW.EscapeURL (Gameplay.VERSION);
			}
		}else{
			// Destroys the entire duplicate GameObject, so any other components on it go too.
			Destroy (this.gameObject);
		}
	}
	
    void OnApplicationPause(bool _isPaused) {
    }		
	
	
	
	// --- PUBLIC STATIC
	public static void StartSession  (){
	}
	
	public static void TrackEvent (EventID _event){
		Analytics.gua.sendEventHit (GaCategory, _event.ToString (), null, -1);
	}
	
	public static void TrackEvent (EventID _event, Dictionary<string, string> _parameters){
		string lEvent; string lValue;
		
		lEvent 	= _event.ToString ();
        
        if(_parameters != null){
            // Sends one hit per entry and never the bare event name: EndGame_Fuse with
            // {"score":"12"} sends action "EndGame_Fuse - score" with label "12", and an empty
            // dictionary sends nothing.
            foreach(KeyValuePair<string,string> DictionaryEntry in _parameters){
                lEvent 	= _event.ToString () + " - " + DictionaryEntry.Key;
                lValue	= DictionaryEntry.Value;

				Analytics.gua.sendEventHit (GaCategory, lEvent, lValue, -1);
            }
        }else{
			Analytics.gua.sendEventHit (GaCategory, lEvent, null, -1);
		}
	}
	
	/// <summary>
	/// Start and end are separate hits, and no duration is measured here.
	/// </summary>
	public static void TrackTimedEventStart (TimedEventID _event){
		Analytics.gua.sendEventHit (GaCategory, _event.ToString () + " - START", null, -1);
	}
	
	public static void TrackTimedEventStop (TimedEventID _event){
		Analytics.gua.sendEventHit (GaCategory, _event.ToString () + " - END", null, -1);
	}
	
	public static void TrackTimedEventStop (TimedEventID _event, Dictionary<string, string> _parameters){
		string lEvent; string lValue;
		
		lEvent 	= _event.ToString () + " - END";
		
		// The END hit always goes first, then one hit per parameter whose name lacks "END", e.g.
		// "PlayGame - score".
		Analytics.gua.sendEventHit (GaCategory, lEvent, null, -1);
        
        if(_parameters != null){
            foreach(KeyValuePair<string,string> DictionaryEntry in _parameters){
                lEvent 	= _event.ToString () + " - " + DictionaryEntry.Key;
                lValue	= DictionaryEntry.Value;

				Analytics.gua.sendEventHit (GaCategory, lEvent, lValue, -1);
            }
        }
	}
	
}
