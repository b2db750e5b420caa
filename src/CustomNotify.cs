/// <summary>
/// A level introduction that a tutorial hands back to when it ends: ready tells whether it can
/// take over, closeSetup closes the introduction's first stage.
/// </summary>
public interface CustomNotify {

	bool ready();

	void closeSetup();

}
