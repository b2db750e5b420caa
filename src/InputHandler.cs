/*
 * Receives NGUI presses that no other object takes, as the fall-through target. It forwards each
 * press to HandleInput on platLevels and, unless ignoreGm is set, to the GameController.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour {

	public GameObject platLevels;
	public bool ignoreGm;
	GameController gm;
	// Use this for initialization
	void Start ()
	{
		if(!ignoreGm)
			gm = GameController.getGameController();
		UICamera.fallThrough = this.gameObject;
		
	}
	
	void OnPress (bool isDown) 
	{
		platLevels.GetComponent<HandleInput>().onPress(isDown);

		if(!ignoreGm)
			gm.onPress(isDown);
	}
}
