/*
 * At start, looks up each listed item ID, equips an item of random quality and level on this
 * object's InvEquipment (adding one if missing), and warns about unknown IDs.
 */
using UnityEngine;

/// <summary>
/// Give the player some items to equip on start.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment equipment = GetComponent<InvEquipment>();
			if (equipment == null) equipment = gameObject.AddComponent<InvEquipment>();

			// Integer Random.Range excludes its maximum, so qualities run from 0 to 11.
			int count = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(itemID);

				if (baseItem != null)
				{
					InvGameItem gi = new InvGameItem(itemID, baseItem);
					gi.quality = (InvGameItem.Quality)Random.Range(0, count);
					gi.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					equipment.Equip(gi);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}

		// Runs even when itemIDs is empty, so this component never stays on the object.
		Destroy(this);
	}
}
