/// <summary>
/// Receives the screen's presses from InputHandler.
/// </summary>
public interface HandleInput {

	void onPress(bool isDown);

}
