// Stand-in for NGUI's inventory example: an item made from an item kind, with its quality and level.
public class InvGameItem
{
    public enum Quality
    {
        Broken,
        Cursed,
        Damaged,
        Worn,
        Sturdy,
        Polished,
        Improved,
        Crafted,
        Superior,
        Enchanted,
        Epic,
        Legendary
    }

    public readonly int baseItemID;
    public readonly InvBaseItem baseItem;
    public Quality quality = Quality.Sturdy;
    public int itemLevel = 1;

    public InvGameItem(int id, InvBaseItem baseItem)
    {
        this.baseItemID = id;
        this.baseItem = baseItem;
    }
}
