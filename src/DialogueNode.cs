using System.Collections.Generic;

/// <summary>
/// One step of a tutorial, set on the tutorial prefab: the guide's lines, shown one after another
/// (a tap moves to the next), then what the step waits for before the next step starts.
/// </summary>
[System.Serializable]
public class DialogueNode {

	/// <summary>
	/// What ends a step, once its last line shows. Player actions (PRESS to BACK_HOME) end it even
	/// while earlier lines still show, since they can come in the same frame as the step before.
	/// </summary>
	public enum EndsOn {
		TAP,		// a tap on the tutorial
		PRESS,		// a house-builder spot or star pressed
		BUILT,		// a finished structure collected
		STAR,		// the reward star caught
		CHEST,		// the chest closed
		FRIEND,		// the friend tile pressed
		BACK_HOME,	// back at your own house from a friend's
		GO_HOME,	// map only: the home button opens the house builder, which ends the scene
		ACTION,		// actionComplete, set by a step method (BossTutorial), and at least seconds
		TIME		// seconds after the last line shows
	}

	public string[] text;
	public EndsOn endsOn = EndsOn.TAP;
	public float seconds;
	/// <summary>
	/// Run as the step starts, e.g. BossTutorial.showTeleporter on the tutorial itself.
	/// </summary>
	public List<EventDelegate> onStart = new List<EventDelegate>();
}
