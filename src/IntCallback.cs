/// <summary>
/// Receives a number once it is loaded, such as a user's level.
/// </summary>
public delegate void IntCallback(int value);
