/// <summary>
/// Receives a string once it is loaded, such as a user's first name.
/// </summary>
public delegate void StringCallback(string value);
