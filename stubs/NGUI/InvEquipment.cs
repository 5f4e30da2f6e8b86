// Stand-in for NGUI's inventory example: what a character wears, one item a slot.
using System.Collections.Generic;
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
    private readonly Dictionary<InvBaseItem.Slot, InvGameItem> equipped = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    /// <summary>
    /// Puts the item in its slot and returns the item it replaces, or null.
    /// </summary>
    public InvGameItem Equip(InvGameItem item)
    {
        InvGameItem previous;
        equipped.TryGetValue(item.baseItem.slot, out previous);
        equipped[item.baseItem.slot] = item;
        return previous;
    }
}
