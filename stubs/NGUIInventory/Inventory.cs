// Stand-in for NGUI's example inventory (InvDatabase, InvBaseItem, InvGameItem, InvEquipment); logs what is equipped.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Imitates NGUI's example inventory: game items resolve packed ids through enabled databases on
/// first read, and equipment keeps one item per slot, logging what it equips.
/// </summary>
[Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket }

	public int id16;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

[Serializable]
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

	// Database id in the high 16 bits, item id in the low 16 bits.
	[SerializeField] int mBaseItemID;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	[NonSerialized] InvBaseItem mBaseItem;

	InvGameItem() { }
	public InvGameItem(int id, InvBaseItem bi) { mBaseItemID = id; mBaseItem = bi; }

	public int baseItemID { get { return mBaseItemID; } }

	public InvBaseItem baseItem
	{
		get
		{
			if (mBaseItem == null) mBaseItem = InvDatabase.FindByID(mBaseItemID);
			return mBaseItem;
		}
	}

	public string name { get { return baseItem == null ? null : quality + " " + baseItem.name; } }
}

public class InvDatabase : MonoBehaviour
{
	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	// The databases on active objects.
	public static List<InvDatabase> list
	{
		get
		{
			List<InvDatabase> all = new List<InvDatabase>();
			foreach (InvDatabase db in Engine.Components<InvDatabase>())
				if (db != null && db.enabled && db.gameObject.activeInHierarchy) all.Add(db);
			return all;
		}
	}

	public InvBaseItem GetItem(int id16)
	{
		foreach (InvBaseItem item in items) if (item != null && item.id16 == id16) return item;
		return null;
	}

	// id = databaseID << 16 | item id16.
	public static InvBaseItem FindByID(int id)
	{
		int dbID = (id >> 16) & 0xFFFF;
		foreach (InvDatabase db in list)
			if (db.databaseID == dbID) return db.GetItem(id & 0xFFFF);
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	[SerializeField] protected InvGameItem[] mItems;

	public InvGameItem[] equippedItems { get { return mItems; } }

	// Puts item in its slot and returns what was there before; an item with no slot is returned as is.
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	/// <summary>
	/// NGUI returns the item unchanged when its base item's slot differs from slot; this stub
	/// stores it anyway.
	/// </summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None) return item;
		int index = (int)slot - 1;
		int count = Enum.GetValues(typeof(InvBaseItem.Slot)).Length - 1;
		if (mItems == null || mItems.Length < count) Array.Resize(ref mItems, count);
		InvGameItem prev = mItems[index];
		mItems[index] = item;
		if (item != null) Debug.Log("Equipped " + item.name + " (" + slot + ")");
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		if (slot == InvBaseItem.Slot.None || mItems == null) return null;
		int index = (int)slot - 1;
		return index < mItems.Length ? mItems[index] : null;
	}
}
