/// <summary>
/// Told when one of its parts (a boss arm) is destroyed.
/// </summary>
public interface RegisterDestroy {

	void registerDestroy();

}
