/// <summary>
/// The gem packs sold in the gem shop, smallest first; each has one store product (Purchaser).
/// </summary>
public enum PackSize
{
	SMALL,
	MEDIUM,
	LARGE,
	EXTRA_LARGE,
	HUGE,
	GIANT
}
