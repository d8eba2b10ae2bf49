using System;
using UnityEngine;

/// <summary>
/// Full-screen question asked before a Fuse rewarded video: it reports the player's answer once
/// and goes.
/// </summary>
public class SfFuseboxxPrompt : MonoBehaviour
{
	public string title;
	public string description;
	public string yes;
	public string no;
	public Action<bool> answered;

	void OnGUI()
	{
		GUI.Box(new Rect( 0, 0, Screen.width, Screen.height), title + "\n" + description);

		// Two 200x200 buttons side by side in the middle of the screen.
		int y = Screen.height/2 - 100;
		if (GUI.Button( new Rect( Screen.width/2 - 200, y, 200, 200 ), yes))
			answer(true);
		else if (GUI.Button( new Rect( Screen.width/2, y, 200, 200 ), no))
			answer(false);
	}

	void answer( bool watch )
	{
		Destroy(gameObject);
		answered(watch);
	}
}
