using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script isn't meant to be effecient, but rather serve as an example.
/// You can customize this script to work in the way you want it to work.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Only the first database is used. The list index doubles as the item ID passed to
		// InvGameItem.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		// Quality is drawn from 0 to 11, because the upper bound is excluded.
		int qualityRange = 12;
		int randomIndex = Random.Range(0, items.Count);
		InvBaseItem itemBase = items[randomIndex];
		InvGameItem item = new InvGameItem(randomIndex, itemBase);
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityRange);
		item.itemLevel = NGUITools.RandomRange(itemBase.minItemLevel, itemBase.maxItemLevel);

		equipment.Equip(item);
	}
}
