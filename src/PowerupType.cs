/// <summary>
/// The power-ups bought with gems and counted in GameData: fire penguins and lightning penguins.
/// </summary>
public enum PowerupType
{
	FIRE_FORCE,
	LIGHTNING_BEAM
}
