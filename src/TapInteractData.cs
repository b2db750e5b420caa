/// <summary>
/// The "now you try" stage after an introduction's demo: its lines come up with the guide, and
/// its bubbles (mainBubble, leftBubble, rightBubble) are placed on the board to try the power on;
/// when the lines end the level starts. The introduction makes it in place of
/// GameController.setupPreviewer and sets it as the previewer only after init.
/// </summary>
public class TapInteractData : InteractData {

	public override void init(bool secondary = false) {
		// Touch stays shut, as setupPreviewer would keep it, until the lines clear the previewer.
		GameController.getGameController().touchOpen = false;
		base.init(secondary);
	}
}
