/*
 * Checks the inventory scene: the items the Player has equipped at start, item slots that pick up
 * and put back items through the static UIItemSlot.held, and the button that equips a random item
 * from the first database.
 */
using System.Linq;
using Xunit;
using static InvBaseItem.Slot;

public class InventoryTests : Play
{
	[Fact]
	public void Items_equip_on_start_and_slots_pick_up_swap_and_hand_back ()
	{
		// held is static, so it is cleared first to keep an item held in an earlier test from
		// leaking into this one.
		UIItemSlot.held = null;
		Start (Scenes.All.FindIndex (s => s.name == "inventory"));
		InvEquipment equipment = Get<InvEquipment> ("Player");
		InvGameItem sword = equipment.GetItem (Weapon);
		Assert.Equal ("Sword", sword.baseItem.name);
		Assert.InRange (sword.itemLevel, 1, 10);
		Assert.Equal ("Armour", equipment.GetItem (Body).baseItem.name);
		Assert.Null (Find ("Player").GetComponent<EquipItems> ());
		Assert.StartsWith ("Sword", Text ("WeaponSlot"));
		Program.Run ("send WeaponSlot OnClick");
		Assert.Null (equipment.GetItem (Weapon));
		// Clicking another slot while holding the sword leaves that slot empty and the sword still
		// held.
		Program.Run ("send ShieldSlot OnClick");
		Assert.Null (equipment.GetItem (Shield));
		Assert.Same (sword, UIItemSlot.held);
		Program.Run ("send WeaponSlot OnClick");
		Assert.Same (sword, equipment.GetItem (Weapon));
		Assert.Null (UIItemSlot.held);
	}

	[Fact]
	public void Random_item_button_equips_an_item_of_the_first_database ()
	{
		Start (Scenes.All.FindIndex (s => s.name == "inventory"));
		InvEquipment equipment = Get<InvEquipment> ("Player");
		InvBaseItem.Slot[] slots = { Weapon, Shield, Head, Body };
		InvGameItem[] before = slots.Select (equipment.GetItem).ToArray ();
		Program.Run ("send EquipRandomItem OnClick");
		// Except(before).Single() requires the button to change exactly one slot to a new item.
		InvGameItem item = slots.Select (equipment.GetItem).Except (before).Single ();
		Assert.Same (InvDatabase.list[0].items[item.id], item.baseItem);
	}
}
