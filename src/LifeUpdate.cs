/// <summary>
/// Told the new number of lives whenever GameData changes it.
/// </summary>
public interface LifeUpdate {

	void updateLife(int lives);

}
