/// <summary>
/// The power cards, in the order GameData.getCardUnlockType gives them; NONE is no card.
/// </summary>
public enum CardType
{
	FIRE_CARD,
	ICE_CARD,
	LIGHTNING_CARD,
	HEART_CARD,
	NATURE_CARD,
	NONE
}
