// Stand-in for NGUI's inventory example classes: kinds of items, the items made of them, the item
// databases, a character's equipment, and the slot widget that picks items up and puts them down.
using System.Collections.Generic;
using UnityEngine;

public class InvBaseItem
{
	public enum Slot
	{
		None,
		Weapon,
		Shield,
		Head,
		Body
	}

	public int id;
	public string name;
	public Slot slot;
	public int minItemLevel = 1, maxItemLevel = 1;
}

public class InvGameItem
{
	public enum Quality
	{
		Broken,
		Poor,
		Worn,
		Common,
		Sturdy,
		Fine,
		Good,
		Superior,
		Rare,
		Epic,
		Heroic,
		Legendary
	}

	public readonly int id;
	public readonly InvBaseItem baseItem;
	public Quality quality;
	public int itemLevel;

	public InvGameItem (int id, InvBaseItem baseItem)
	{
		this.id = id;
		this.baseItem = baseItem;
	}

	public override string ToString () => baseItem.name + " (" + quality + ", level " + itemLevel + ")";
}

// The enabled databases, in the order they were enabled
public class InvDatabase : MonoBehaviour
{
	public static readonly List<InvDatabase> list = new List<InvDatabase> ();
	public List<InvBaseItem> items = new List<InvBaseItem> ();

	void OnEnable () => list.Add (this);

	void OnDisable () => list.Remove (this);

	public static InvBaseItem FindByID (int id)
	{
		foreach (InvDatabase database in list)
			foreach (InvBaseItem item in database.items)
				if (item.id == id)
					return item;
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	readonly Dictionary<InvBaseItem.Slot, InvGameItem> equipped = new Dictionary<InvBaseItem.Slot, InvGameItem> ();

	public InvGameItem Equip (InvGameItem item) => Replace (item.baseItem.slot, item);

	// Puts the item in the slot and returns what was there; an item that does not fit comes back
	public InvGameItem Replace (InvBaseItem.Slot slot, InvGameItem item)
	{
		if (item != null && item.baseItem.slot != slot)
			return item;
		InvGameItem previous = GetItem (slot);
		equipped[slot] = item;
		return previous;
	}

	public InvGameItem GetItem (InvBaseItem.Slot slot) => equipped.GetValueOrDefault (slot);
}

public abstract class UIItemSlot : MonoBehaviour
{
	// The item the player has picked up and holds
	public static InvGameItem held;
	public UILabel label;

	protected abstract InvGameItem observedItem { get; }

	protected abstract InvGameItem Replace (InvGameItem item);

	// Puts the held item down, taking back what was there, or picks up the slot's item
	void OnClick ()
	{
		if (held != null)
			held = Replace (held);
		else if (observedItem != null)
			held = Replace (null);
	}

	void Update ()
	{
		label.text = observedItem != null ? observedItem.ToString () : "";
	}
}
