using UnityEngine;


/// <summary>
/// Pairs a target script with the name of a function to call on it.
/// </summary>
public class Button : MonoBehaviour 
{
	// Target the script that has a function that needs to be called
	public MonoBehaviour targetScript;
	// Called messaged to the script
	public string functionName;
}
