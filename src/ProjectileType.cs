/// <summary>
/// What the cannon fires. BLUE_BIRD, the standard bird, comes first.
/// </summary>
public enum ProjectileType
{
	BLUE_BIRD,
	RED_BIRD,
	PANDA,
	FIRE_PENGUIN,
	ELECTIRC_PENGUIN
}
