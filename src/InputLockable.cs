/// <summary>
/// A screen or mover whose input a tutorial or the game can freeze. While the exception is set,
/// only a call with overrideException may change the lock.
/// </summary>
public interface InputLockable {

	void setLockInput(bool val, bool overrideException);

	void setException(bool val);

}
