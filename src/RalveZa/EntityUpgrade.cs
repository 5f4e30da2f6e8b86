/*
 * Holds a read-only description of an upgradable entity, built from a unit model, from a super
 * power component, or by copying another instance. Each constructor fills the same set of
 * properties. Only the source differs: a unit model supplies its own fields and its UnitVo, while
 * a super power takes its first visual entry. The product is an optional pass-through, defaulting
 * to null.
 */
using System.Linq;

namespace RalveZa
{
public class EntityUpgrade
{
    /// <summary>
    /// Copies each property one by one; the product reference is assigned, so both instances point
    /// at the same ProductVO object.
    /// </summary>
    public EntityUpgrade(EntityUpgrade u)
    {
        type = u.type;
        classId = u.classId;
        upgradeLevel = u.upgradeLevel;
        entityId = u.entityId;
        product = u.product;

        visualId = u.visualId;
        skinId = u.skinId;

        deployCost = u.deployCost;
        iconId = u.iconId;
        rarityId = u.rarityId;

        descriptionId = u.descriptionId;
    }

    public EntityUpgrade(UnitModel unitModel, ProductVO p = null)
    {
        // Senso is tested first, so a unit flagged as both senso and building becomes Senso;
        // Building wins over Unit only when isSenso is false.
        type = unitModel.isSenso ? EntityUpgradeType.Senso : unitModel.isBuilding ? EntityUpgradeType.Building : EntityUpgradeType.Unit;
        classId = unitModel.unitClass;
        upgradeLevel = unitModel.upgrade_level;
        entityId = unitModel.id;

        // For units the icon and the visual share one id; super powers take their icon from a
        // separate field.
        iconId = visualId = unitModel.GetVisualId();
        skinId = unitModel.selectedOrDefaultSkin;

        deployCost = unitModel.deployCost;
        rarityId = unitModel.UnitVo.rarity_id;

        product = p;

        descriptionId = unitModel.UnitVo.description;
    }

    public EntityUpgrade(SuperPowerComponentVO superPowerVo, ProductVO p = null)
    {
        type = EntityUpgradeType.SuperPower;
        classId = superPowerVo.type;
        upgradeLevel = superPowerVo.upgrade_level;
        entityId = superPowerVo.id;
        // Both calls read the first entry of visual_ids: its value becomes visualId and its key
        // becomes skinId. If the collection is empty, both take the default pair's members.
        visualId = superPowerVo.visual_ids.FirstOrDefault().Value;
        skinId = superPowerVo.visual_ids.FirstOrDefault().Key;
        iconId = superPowerVo.icon_id;

        deployCost = superPowerVo.cost_points;
        rarityId = superPowerVo.rarity_id;

        product = p;

        descriptionId = superPowerVo.description;
    }

    /// <summary>
    /// Setters are private, so an instance cannot change once a constructor has run.
    /// </summary>
    public EntityUpgradeType type { private set; get; }
    public string classId { private set; get; }
    public int upgradeLevel { private set; get; }
    public string entityId { private set; get; }
    public ProductVO product { private set; get; }

    public string visualId { private set; get; }
    public string skinId { private set; get; }

    public int deployCost { private set; get; }
    public string iconId { private set; get; }
    public string rarityId { private set; get; }

    public string descriptionId { private set; get; }
}
}
