using UnityEngine;

/// <summary>
/// This script is here simply to emulate the random item drop effect.
/// What this script allows you to do is start out with some armor already equipped.
/// It emulates the effects of how RPGs randomly generate items when enemies die.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// Items listed here are created and equipped once at start.
	/// </summary>
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment inv = GetComponent<InvEquipment>();
			// An InvEquipment is added if the object has none, so equipping always has a target.
			if (inv == null) inv = gameObject.AddComponent<InvEquipment>();

			// Random.Range with ints excludes the maximum, so quality falls in 0 to 11.
			int qualityRange = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(itemID);

				if (baseItem != null)
				{
					InvGameItem item = new InvGameItem(itemID, baseItem);
					item.quality = (InvGameItem.Quality)Random.Range(0, qualityRange);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					inv.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}
		// Only this component is removed, so the equipment stays.
		Destroy(this);
	}
}
