/*
 * Persistent helper that forwards level loads to SoundController and follows the listener's
 * position.
 */
using UnityEngine;


public class SoundControllerMonitor : MonoBehaviour
{
    public Transform mListenersLocation = null;
	
	private void OnLevelWasLoaded(int _level)
	{
		SoundController.OnSceneChange();
	}
		
	private void Update()
	{
		if(mListenersLocation != null)
		{
			transform.position = mListenersLocation.position;
		}
	}
}
