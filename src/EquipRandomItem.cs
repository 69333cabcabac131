using UnityEngine;

/// <summary>
/// When this button gets clicked, a random item will be equipped on the player.
/// This is just a simple demonstration of the equipment script in action.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Get the list of items in the database
		var itemsList = InvDatabase.list[0].items;

		// No items? Abort.
		if (itemsList.Count == 0) return;

		// Number of possible item qualities
		int count = 12;

		// Pick a random item
		int itemID = Random.Range(0, itemsList.Count);
		InvBaseItem baseItem = itemsList[itemID];
		InvGameItem item = new InvGameItem(itemID, baseItem);

		item.quality = (InvGameItem.Quality)Random.Range(0, count);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip the item
		equipment.Equip(item);
	}
}
