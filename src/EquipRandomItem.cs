using UnityEngine;

/// <summary>
/// Example script showing how to equip a randomly selected item to the specified equipment when the item is clicked on.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	// When the object is clicked on, randomly equip an item from the first database
	void OnClick ()
	{
		if (equipment == null) return;
		var items = InvDatabase.list[0].items;
		// Without this guard, Random.Range(0, 0) would return 0 and indexing the empty list would
		// throw.
		if (items.Count == 0) return;

		const int legendary = 12;

		// Randomly choose an item
		int index = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[index];
		// The item's position in the first database's list is used as its id.
		InvGameItem item = new InvGameItem(index, baseItem);

		// Give it a random quality
		item.quality = (InvGameItem.Quality)Random.Range(0, legendary);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip the item
		equipment.Equip(item);
	}
}
