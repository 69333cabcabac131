using UnityEngine;

/// <summary>
/// Inventory slot that represents an equipped item. Drag it to an open inventory
/// slot to un-equip it, or another equipment slot to try to equip it.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	// Helper property that returns the inventory contents
	protected override InvGameItem observedItem
	{
		// With no equipment assigned the slot shows as empty.
		get { return (equipment != null) ? equipment.GetItem(slot) : null; }
	}

	// Replace the item in the inventory with the specified item and return the replacement
	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without equipment the item is handed back unchanged, so the caller keeps it.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
