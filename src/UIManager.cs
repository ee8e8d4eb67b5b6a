/*
 * Shows and hides the end-of-game panel by tweening it between two local positions over 0.5 s. It
 * fills in the depth reached, marks a new best depth, and shows optional toggles according to a
 * Gameplay flag. The panel registers itself as Instance in Awake.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
	private static readonly bool SHOW_TRACES = false;
	
	public static UIManager Instance;
	/// <summary>
	/// The panel sits 2300 units above its on-screen position while hidden.
	/// </summary>
	public static Vector3 POS_GAME_OVER_OFF = new Vector3( 0, 2300, 0 );
	public static Vector3 POS_GAME_OVER_ON = new Vector3( 0, 0, 0 );

	public GameObject mGameOverPanel;
	public UILabel labelEndGame_BestDepth;
	public UILabel labelEndGame_Depth;
	public Color32 color_bestDepth;
	public Color32 color_normalDepth;
	public GameObject[] cheatOptions;

	private void Awake()
	{
		devTrace("UIManager.Awake()");
		Instance = this;
	}

	
	public void ShowEndGameScreen()
	{
		// A best depth is shown when the depth just reached equals the stored maximum, so tying an
		// earlier best also counts.
		var hitBestDepth = Gameplay.Instance.mTunnelDepthReadout == Gameplay.mStatMaxTunnelDepth;
		
		labelEndGame_Depth.text = "DEPTH "+Gameplay.Instance.mTunnelDepthReadout.ToString();
		labelEndGame_BestDepth.gameObject.SetActive(hitBestDepth);

		labelEndGame_Depth.color = hitBestDepth ? color_bestDepth : color_normalDepth;
        labelEndGame_BestDepth.color = color_bestDepth;

		for( int i=0; i < cheatOptions.Length; i++)
		{
			// These toggles follow the Gameplay option flag every time the screen opens.
			cheatOptions[i].SetActive(Gameplay.OPTION_DISPLAY_A_B_OPTIONS);
		}

		iTween.MoveTo(mGameOverPanel, iTween.Hash("position", POS_GAME_OVER_ON, "time", 0.5f, "islocal", true));
	}
	
	public void HideEndGameScreen()
	{
		iTween.MoveTo(mGameOverPanel, iTween.Hash("position", POS_GAME_OVER_OFF, "time", 0.5f, "islocal", true));
	}
	
	private static void devTrace(string _stringToTrace)
	{
		if (SHOW_TRACES) 
		{
			Debug.Log( _stringToTrace );
		}
	}
}
