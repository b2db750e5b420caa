/// <summary>
/// LevelControl.breakableBoard is an int: the BreakableSets layout of the level's ice, or NONE.
/// </summary>
public static class BreakableBoard {

	public const int NONE = 0;

}
