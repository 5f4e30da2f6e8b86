/*
 * Drives one unit button in the collection screen from a UnitCollectionButtonData record.
 * UpdateValues stores the record and sets isDirty, and the next Update call redraws once through
 * UpdateVisuals and clears the flag, so several updates in one frame cost one redraw.
 * UpdateVisuals picks one roadmap state view to show, fills the skin count and progress bar,
 * applies rarity and upgrade colors, toggles the Senso-specific objects and sets trigger ids.
 * buttonData must be set before UpdateVisuals, SetSkinCount, SetRarity's rarity colors or
 * SetUsableInDeck run, because those read it.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine;

namespace RalveZa
{
  public class UnitCollectionButtonView : View
  {
    // Fields
    public Shaker shaker;

    public List<LocalizedLabel> cardCountLabels;

    /// <summary>
    /// Its right anchor's relative value serves as the fill fraction of the skin progress bar, from
    /// 0 to 1.
    /// </summary>
    public UISprite cardProgressFillSprite;

    /// <summary>
    /// Shown only when the unit can be upgraded now, per the condition in SetSkinCount.
    /// </summary>
    public List<UISprite> cardProgressFullSprites;

    public Animator animator;

    public TriggerIDComponent triggerIdComponent;

    public GameObject infoButton;

    public GameObject useInDeckButton;

    public GameObject readyToSelectGo;

    public GameObject readyToSelectSensoGo;

    public List<UIWidget> colorSkyItems;

    public List<UIWidget> colorDarkItems;

    public List<UIWidget> colorLightItems;

    public List<UIWidget> colorLevelItems;

    public List<UILabel> colorTextItems;

    public List<UIWidget> colorTextTintItems;

    public List<TextMeshPro> colorTMPTextItems;

    public List<UIWidget> colorUpgradeableMainItems;

    public List<UIWidget> colorUpgradeableGlowItems;

    public List<GameObject> itemsShownWhenSenso;

    public List<GameObject> itemsHiddenWhenSenso;

    public GameObject levelContainerGo;

    /// <summary>
    /// Set by UseInDeck and reset by UpdateValues, so a UseInDeck call must come after the data
    /// update to take effect.
    /// </summary>
    public bool useInDeck;

    /// <summary>
    /// Set by UpdateValues and cleared by Update after the redraw.
    /// </summary>
    public bool isDirty;

    /// <summary>
    /// The standard colors apply when no upgrade is ready, and the upgrade colors apply when one is
    /// ready, as chosen in SetRarity.
    /// </summary>
    public Color standardLevelItemColor;

    public Color upgradeLevelItemColor;

    public Color standardLevelOutlineColor;

    public Color upgradeLevelOutlineColor;

    public UnitCollectionRoadmapStateView ownedView;

    public UnitCollectionRoadmapStateView unobtainableView;

    public UnitCollectionRoadmapStateView newlyAcquiredView;

    public UnitCollectionShopInfoView shopView;

    private BasicButtonView _baseButton;

    private BaseRadioButtonView _radioButton;

    [Inject]
    public IUnitInventoryService unitInventoryService{ get; set; }

    public BasicButtonView baseButton
    {
      get
      {
        // The lookup is cached on first success; if the component is missing, the getter returns
        // null and searches again on each access.
        if (this._baseButton == null)
        {
          this._baseButton = base.GetComponent<BasicButtonView>();
        }
        return this._baseButton;
      }
    }

    public BaseRadioButtonView radioButton
    {
      get
      {
        if (this._radioButton == null)
        {
          this._radioButton = base.GetComponent<BaseRadioButtonView>();
        }
        return this._radioButton;
      }
    }

    public BasePresentableView presentable
    {
      get
      {
          // Passes through to the base button, so it needs a BasicButtonView on this object.
          return this.baseButton.presentableView;
      }
    }

    public UnitCollectionButtonData buttonData { get; set; }


    // Methods
    public void UseInDeck()
    {
      this.useInDeck = true;
    }

    public IEnumerator SetRotate90Degrees(bool to90, float duration)
    {
            // Scales only the x axis, to 0 to hide the button edge-on or to 1 to restore it, then
            // waits the same duration so the caller's coroutine resumes after the scaling time.
            this.transform.scaleTo(duration, new Vector3(to90 ? 0f : 1f, 1f, 1f));
            yield return new WaitForSeconds(duration);
        }

    public void UpdateValues(UnitCollectionButtonData data)
    {
      this.buttonData = data;
      this.useInDeck = false;
      // Only marks the button dirty; visuals change on the next Update.
      this.isDirty = true;
    }

    public void UpdateVisuals()
    {
      // Each redraw starts deselected; a caller wanting it selected must call
      // UpdateRadioButtonSelection(true) afterwards.
      this.UpdateRadioButtonSelection(false);
      // The checks run in priority order: shop, owned, newly discovered, then unobtainable.
      // Exactly one state view is activated and the other three are hidden. A unit both owned and
      // in the shop therefore shows the shop view.
      if (this.buttonData.isInShop)
      {
        this.baseButton.SetButtonEnabled(true);
        this.InitView(this.shopView);
        this.DeinitView(this.ownedView);
        this.DeinitView(this.unobtainableView);
        this.DeinitView(this.newlyAcquiredView);
      }
      else if (this.unitInventoryService.IsUnitOwned(this.buttonData.entityUpgrade.classId))
      {
        this.baseButton.SetButtonEnabled(true);
        this.InitView(this.ownedView);
        this.DeinitView(this.unobtainableView);
        this.DeinitView(this.newlyAcquiredView);
        this.DeinitView(this.shopView);
      }
      else if (this.unitInventoryService.IsUnitNewlyDiscovered(this.buttonData.entityUpgrade.classId))
      {
        this.baseButton.SetButtonEnabled(true);
        this.InitView(this.newlyAcquiredView);
        this.DeinitView(this.unobtainableView);
        this.DeinitView(this.ownedView);
        this.DeinitView(this.shopView);
      }
      else
      {
        this.baseButton.SetButtonEnabled(true);
        this.InitView(this.unobtainableView);
        this.DeinitView(this.ownedView);
        this.DeinitView(this.newlyAcquiredView);
        this.DeinitView(this.shopView);
      }
      // Both calls use the same owned and required counts, so the progress bar and the upgrade
      // colors agree on whether an upgrade is ready.
      this.SetSkinCount(this.buttonData.numberOfUnitSkinsOwned, this.buttonData.numberOfUnitSkinsRequiredForNextUpgrade, this.buttonData.entityUpgrade);
      this.SetRarity(this.buttonData.entityUpgrade.rarityId, this.buttonData.numberOfUnitSkinsOwned, this.buttonData.numberOfUnitSkinsRequiredForNextUpgrade, this.buttonData.entityUpgrade);
      foreach (GameObject x in this.itemsHiddenWhenSenso)
      {
        x.SetActive(!(this.buttonData.entityUpgrade.type == EntityUpgradeType.Senso));
      }
      foreach (GameObject x2 in this.itemsShownWhenSenso)
      {
        x2.SetActive(this.buttonData.entityUpgrade.type == EntityUpgradeType.Senso);
      }

      //Set triggers
      TriggerIDComponent component = GameObjectUtil.GetAndAddIfMissingComponent<TriggerIDComponent>(this.gameObject);
      // For class "x" in a deck this gives "button_unit_deck_x", and "button_unit_collection_x"
      // elsewhere. Init runs only when the id changes, so repeated redraws do not reinitialize the
      // component.
      string collectionName = buttonData.collectionType == UnitCollectionType.CollectionTypeDeck ? "deck" : "collection";
      string classId = this.buttonData.entityUpgrade.classId;
      string id = $"button_unit_{collectionName}_{classId}";
      if (component.id != id)
      {
        component.Init($"button_unit_{collectionName}_{classId}");
      }
      //use in deck button
      if (this.useInDeckButton != null)
      {
        TriggerIDComponent comp = useInDeckButton.GetComponent<TriggerIDComponent>();
        if (comp.id != $"button_unit_deck_use_{classId}")
          comp.Init($"button_unit_deck_use_{classId}");
      }
      //info button
      if (this.infoButton != null)
      {
        TriggerIDComponent comp = infoButton.GetComponent<TriggerIDComponent>();
        if (comp.id != $"button_unit_deck_info_{classId}")
          comp.Init($"button_unit_deck_info_{classId}");
      }
    }

    public void SetLevelContainerEnabled(bool enabled)
    {
      if (this.levelContainerGo != null)
      {
        this.levelContainerGo.SetActive(enabled);
      }
    }

    public void InitView(UnitCollectionRoadmapStateView stateView)
    {
      if (stateView != null)
      {
        stateView.gameObject.SetActive(true);
        stateView.UpdateValues(this.buttonData);
      }
    }

    /// <summary>
    /// Only hides the view and leaves its values as they were; InitView refreshes them on the next
    /// activation.
    /// </summary>
    public void DeinitView(UnitCollectionRoadmapStateView stateView)
    {
      if (stateView != null)
      {
        stateView.gameObject.SetActive(false);
      }
    }

    public void UpdateRadioButtonSelection(bool selected)
    {
      if (this.radioButton == null)
      {
        return;
      }
      if (selected)
      {
        this.radioButton.Select();
      }
      else
      {
        this.radioButton.Deselect();
      }
    }

    /// <summary>
    /// Unlike SetRarity, this method dereferences unit and buttonData without null checks.
    /// </summary>
    public void SetSkinCount(int numberOfUnitSkinsOwned = 0, int numberOfSkinsToNextUpgrade = 0, EntityUpgrade unit = null)
    {
      for (int i = 0; i < this.cardCountLabels.Count; i++)
      {
        if (this.cardCountLabels[i] != null)
        {
          this.cardCountLabels[i].SetLabel($"{numberOfUnitSkinsOwned}/{numberOfSkinsToNextUpgrade}");
        }
      }
      if (this.cardProgressFillSprite != null)
      {
        // The owned count is divided by the required count and clamped, so 3 of 10 gives 0.3 and
        // 12 of 10 gives 1.
        this.cardProgressFillSprite.rightAnchor.relative = Mathf.Clamp01((float)numberOfUnitSkinsOwned / (float)numberOfSkinsToNextUpgrade);
      }
      // The upgrade counts as ready when the unit has a level above 0, has enough skins, and is
      // not at max level. For example, level 2 with 10 of 10 skins shows the full sprites.
      bool active = unit.upgradeLevel > 0 && numberOfUnitSkinsOwned >= numberOfSkinsToNextUpgrade && buttonData.upgradeAvailability != UpgradeAvailabityStatus.UNAVAILABLE_UNIT_MAXLEVEL;
      for (int j = 0; j < this.cardProgressFullSprites.Count; j++)
      {
        this.cardProgressFullSprites[j].gameObject.SetActive(active);
      }

      // At max level the "owned/required" text from above is replaced by the owned count over the
      // localized "XP_MAX" text.
      if (buttonData.upgradeAvailability == UpgradeAvailabityStatus.UNAVAILABLE_UNIT_MAXLEVEL)
      {
        for (int j = 0; j < this.cardCountLabels.Count; j++)
        {
          if (this.cardCountLabels[j] != null)
          {
            this.cardCountLabels[j].SetLabel($"{numberOfUnitSkinsOwned}/{Localization.Get("XP_MAX")}");
          }
        }
      }
    }

    public void SetRarity(string rarity, int numberOfUnitSkinsOwned = 0, int numberOfSkinsToNextUpgrade = 0, EntityUpgrade unit = null)
    {
      // The same readiness rule as SetSkinCount, but guarded against a null unit or buttonData, so
      // this method runs without them.
      bool active = unit != null && buttonData != null && unit.upgradeLevel > 0 && numberOfUnitSkinsOwned >= numberOfSkinsToNextUpgrade && buttonData.upgradeAvailability != UpgradeAvailabityStatus.UNAVAILABLE_UNIT_MAXLEVEL;
      Color color = (!active) ? this.standardLevelOutlineColor : this.upgradeLevelOutlineColor;
      foreach (UILabel current2 in this.colorTextItems)
      {
        if (current2 != null)
        {
          current2.effectColor = color;
        }
      }
      // The outline, level and glow colors are set before the rarity check, so they still apply
      // when rarity colors are missing.
      Color color2 = (!active) ? this.standardLevelItemColor : this.upgradeLevelItemColor;
      foreach (UIWidget current3 in this.colorLevelItems)
      {
        current3.color = color2;
      }
      foreach (UIWidget current4 in this.colorUpgradeableGlowItems)
      {
        current4.color = color2;
      }
      // Without rarity colors the method logs and stops, and the tint lists keep their previous
      // colors.
      if (buttonData == null || buttonData.rarityColors == null)
      {
        Logger.Error("No rarity colors found!");
        return;
      }
      foreach (UIWidget uIWidget in this.colorTextTintItems)
      {
        uIWidget.color = buttonData.rarityColors.uiTextTintColor;
      }
      foreach (UIWidget uIWidget2 in this.colorSkyItems)
      {
        uIWidget2.color = buttonData.rarityColors.uiSkyTintColor;
      }
      foreach (UIWidget current5 in this.colorDarkItems)
      {
        current5.color = buttonData.rarityColors.uiDarkTintColor;
      }
      Color color3 = (!active) ? buttonData.rarityColors.uiTintColor : buttonData.rarityColors.uiUpgradeableMainTintColor;
      foreach (UIWidget uIWidget3 in this.colorLightItems)
      {
        uIWidget3.color = color3;
      }
      // The upgradeable-main items are recolored only when an upgrade is ready; otherwise they
      // keep whatever color they had.
      if (active)
      {
        foreach (UIWidget current6 in this.colorUpgradeableMainItems)
        {
          current6.color = buttonData.rarityColors.uiUpgradeableMainTintColor;
        }
      }
    }

    public void SetEquipped(bool equipped)
    {
    }

    public void SetBlurred(bool blurred)
    {
    }

    public void SetUpgradeSelected(bool upgradeSelected)
    {
    }

    /// <summary>
    /// A Senso unit uses the Senso marker and any other unit uses the standard one, so at most one
    /// of the two markers is active.
    /// </summary>
    public void SetUsableInDeck(bool usableInDeck)
    {
      if (this.readyToSelectGo != null)
      {
        this.readyToSelectGo.SetActive(buttonData.entityUpgrade.type != EntityUpgradeType.Senso && usableInDeck);
      }
      if (readyToSelectSensoGo != null)
      {
        readyToSelectSensoGo.SetActive(buttonData.entityUpgrade.type == EntityUpgradeType.Senso && usableInDeck);
      }
    }

    protected virtual void Update()
    {
      // Runs UpdateVisuals before clearing the flag, so UpdateValues calls made inside the redraw
      // are not lost.
      if (this.isDirty)
      {
        this.UpdateVisuals();
        this.isDirty = false;
      }
    }
  }
}
