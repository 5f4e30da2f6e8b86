/*
 * Fills one row of the damage exchange HUD for a unit: portrait, name, level, stats, a health bar
 * that previews the HP change, an effectiveness marker and armor damage. SetUnit does all the work
 * in one call. It compares the unit's current hp with the predicted newHp to choose between a
 * damage display and a heal display, and at the end it refreshes child anchors so the changed bar
 * widths take effect.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
public class HudDamageExchangeUnitInfoView : View
{
    public enum UnitContext
    {
        Attacker,
        Defender
    }

    #region Self References

    [Header("Basic Info")]
    public UnitContext unitContext = UnitContext.Attacker;
    public UITexture icon;
    public LocalizedLabel nameLabel;
    public LocalizedLabel levelLabel;
    public LocalizedLabel pointsLabel;
    public HudUnitInfoStarRatingView levelStarRating;

    [Header("Effects (burn, stun, etc)")]
    public UIWidget effectContainer;
    public LocalizedLabel effectLabel;

    [Header("HealthBar")]
    public LocalizedLabel healthLabel;
    public LocalizedLabel damageLabel;
    public LocalizedLabel armorDamageLabel;
    public UISprite deathIcon;
    public UISprite healthBarFill;
    public UISprite healthBarDamageFill;

    [Header("HealthBar Colors")]
    public Color damageBarColor;
    public Color damageTextColor;
    public Color healBarColor;
    public Color healTextColor;

    [Header("Effective")] public BasePresentableView effectivePresentable;

    [Header("Stats")]
    public HudUnitInfoStatsSectionView statsSection;

    #endregion

    #region Injections

    [Inject]
    public IBundledTexturesLibrary bundledTextureLibrary { get; set; }

    [Inject] public IGameObjectService<UnitModel> unitGameObjectService { get; set; }
    [Inject] public IGameObjectService<BuildingModel> buildingGameObjectService { get; set; }

    #endregion

    public UnitModel unitModel { get; private set; }

    public void SetUnit(UnitModel unit, AttackComponentModel attackModel, int newHp, bool isEffective, int armorDamage = 0)
    {
        unitModel = unit;

        if (statsSection != null)
        {
            // The stats section receives this view's injected services before its own SetUnit
            // runs.
            statsSection.unitGameObjectService = unitGameObjectService;
            statsSection.buildingGameObjectService = buildingGameObjectService;
            statsSection.SetUnit(unitModel, true);
        }

        // The old portrait is cleared first because the texture arrives through a callback, and
        // the icon stays empty until it does.
        icon.mainTexture = null;
        bundledTextureLibrary.LoadUnitTexture(unitModel.GetVisualId(), (Texture2D t) =>
        {
            icon.mainTexture = t;
        });

        nameLabel.SetLabel(unitModel.unitClass);

        if (levelLabel != null)
        {
            levelLabel.SetLabel(unitModel.upgrade_level.ToString());
        }

        if (levelStarRating != null)
        {
            levelStarRating.SetStarRating(unitModel.upgrade_level);
        }

        // Positive means damage and negative means heal. hp 10 and newHp 6 give 4 and the label
        // "-4"; hp 6 and newHp 9 give -3 and the label "+3". Zero hides the label and the extra
        // bar.
        int damage = unitModel.hp - newHp;

        healthLabel.SetLabel("{0}/{1}", newHp.ToString(), unitModel.hpMax.ToString());
        
        damageLabel.gameObject.SetActive(damage != 0);

        if (damage >= 0)
        {
            damageLabel.SetColor(damageTextColor);
            damageLabel.SetLabel((-damage).ToString());
        }
        else
        {
            damageLabel.SetColor(healTextColor);
            damageLabel.SetLabel("+" + (-damage).ToString());
        }

        // dynamic sprites
        deathIcon.gameObject.SetActive(newHp <= 0);
        // When the new HP is zero or below, the death icon replaces the main fill.
        healthBarFill.gameObject.SetActive(newHp > 0);
        healthBarDamageFill.gameObject.SetActive(damage != 0);

        // For damage, the main fill shows the new HP and the damage-coloured bar behind it shows
        // the old HP; for a heal the roles swap. With hpMax 10, hp 10 and newHp 6 put the fill at
        // 0.6 and the damage bar at 1.0, while hp 6 and newHp 9 give 0.6 and a heal bar at 0.9.
        // Ratios are clamped to 0.05 to 1, so a bar never shrinks to nothing.
        if (damage >= 0)
        {
            healthBarDamageFill.color = damageBarColor;
            healthBarFill.rightAnchor.relative = Mathf.Clamp((float) newHp / (float) unitModel.hpMax, 0.05f, 1f);
            healthBarDamageFill.rightAnchor.relative = Mathf.Clamp((float) unitModel.hp / (float) unitModel.hpMax, 0.05f, 1f);
        }
        else
        {
            healthBarDamageFill.color = healBarColor;
            healthBarFill.rightAnchor.relative = Mathf.Clamp((float) unitModel.hp / (float) unitModel.hpMax, 0.05f, 1f);
            healthBarDamageFill.rightAnchor.relative = Mathf.Clamp((float) newHp / (float) unitModel.hpMax, 0.05f, 1f);
        }

        // Hiding without animation first lets an effective result replay its present animation on
        // every call.
        effectivePresentable.HideView(false);
        if (isEffective)
        {
            effectivePresentable.PresentView(true);
        }

        if (armorDamageLabel != null)
        {
            if (armorDamage > 0)
            {
                armorDamageLabel.SetLabel("-" + (armorDamage).ToString());
            }
            else
            {
                armorDamageLabel.SetLabel(" ");
            }
        }

        // Anchors are refreshed on all children so the new right-anchor values are applied.
        GUIUtils.UpdateAnchorsInAllChildren(gameObject);
    }
}
}
