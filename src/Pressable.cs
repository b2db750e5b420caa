/// <summary>
/// A house-builder object that reacts when its collider is pressed.
/// </summary>
public interface Pressable {

	void onPressed();

}
