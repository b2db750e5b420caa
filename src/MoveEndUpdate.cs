/// <summary>
/// A board piece that acts at the end of each move; returns true while it is spawning bubbles.
/// </summary>
public interface MoveEndUpdate {

	bool moveEnd();

}
