/// <summary>
/// What a house-builder chest can hold.
/// </summary>
public enum RewardType
{
	GEMS,
	FIRE_POWERUP,
	LIGHTNING_POWERUP,
	BUILD_UNLOCK
}
