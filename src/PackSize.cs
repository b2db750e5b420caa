/// <summary>
/// The gem packs sold in the gem shop, smallest first, named by the gems they give. Each has one
/// store product (Purchaser.GetProductId); PurchaseCompletePanel indexes its pictures by this order.
/// </summary>
public enum PackSize
{
	GEMS_20,
	GEMS_110,
	GEMS_240,
	GEMS_500,
	GEMS_1300,
	GEMS_2800
}
