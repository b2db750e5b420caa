/// <summary>
/// A wrapper that may spread to a neighbouring block; returns true if it placed one.
/// </summary>
public interface Wrappable {

	bool checkAndPlaceWraps();

}
