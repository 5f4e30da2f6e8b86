/*
 * A HUD panel that describes either a unit or a superpower. SetUnit fills the unit's stats, name,
 * level, icon and health bar, tints the panel for friend or enemy, and moves it to the matching
 * anchor. SetSuperpower switches the visible sections to the superpower ones and fills them from
 * the EntityUpgrade. Both ask for their icon texture asynchronously and rely on requestIndex so
 * that only the newest request's texture is applied. SetVisualMode shows or hides the whole panel
 * through its presentable.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class HudUnitInfoView : View
	{
		[Header("Basic Info")]
		public BasePresentableView infoContainerPresentable;
		public UIWidget basicInfoContainer;
		public UITexture icon;
		public LocalizedLabel nameLabel;
		public LocalizedLabel levelLabel;

		[Header("Superpower Info")]
		public GameObject superPowerInfo;
		public LocalizedLabel superDescription;
		public HudSuperPowerStatsSectionView superStats;

		[Header("HealthBar")]
		public GameObject healthBarParent;
		public LocalizedLabel healthLabel;
		public LocalizedLabel healthTotalLabel;
		public UISprite healthBarFill;
		public UIWidget healthBarDotDamagePreview;
		public UIWidget heatlhDotInfoContainer;
		public LocalizedLabel heatlhDotDamageLabel;
		public LocalizedLabel heatlhDotTurnCountLabel;

		[Header("Stat Cells")]
		public HudUnitInfoStatsSectionView statsSection;

		[Header("Description")]
		public UIWidget descriptionContainer;
		public LocalizedLabel descriptionLabel;

		[Header("Colorization")]
		public List<UIWidget> colorizableRoots;

		[Header("More Info")]
		public InputDetectable moreInfoInputDetectable;
		public UnitMoreInfoHandlerView moreInfoHandler;

		[Header("Positioning")]
		public Transform friendPosition;
		public Transform enemyPosition;

		[Inject]
		public IUnitTraitService unitTraitService { get; set; }
		[Inject]
		public ISuperPowersService superPowersService { get; set; }
		[Inject]
		public IGameObjectService<UnitModel> unitGameObjectService { get; set; }
		[Inject]
		public IGameObjectService<BuildingModel> buildingGameObjectService { get; set; }

		[Inject]
		public IBundledTexturesLibrary bundledTextureLibrary { get; set; }
		public UnitModel unitModel { get; private set; }

		public EntityUpgrade currentSuper;

		bool detailsUpdated = false;
		bool isEnemy;
		bool traitsVisible;
		/// <summary>
		/// Raised on every icon request; a load callback applies its texture only if no newer
		/// request has started since.
		/// </summary>
		int requestIndex = 0;

		public void SetUnit(UnitModel unitModel, bool isEnemy, TileModel tile)
		{
			// Drops any superpower shown before this unit.
			currentSuper = null;
			this.unitModel = unitModel;
			traitsVisible = false;
			this.isEnemy = isEnemy;

			UpdateStatsSection(tile);
			UpdateMainInfoSection();
			Colorize();

			//enable/disable pages, depending on view type
			basicInfoContainer.gameObject.SetActive(true);
			superPowerInfo.gameObject.SetActive(false);
			healthBarParent.SetActive(true);
			statsSection.gameObject.SetActive(true);
			superStats.gameObject.SetActive(false);
		}

		void Colorize()
		{
			foreach(var widget in colorizableRoots)
			{
				if(isEnemy)
				{
					GUIUtils.SetActiveColorSwatch(widget, ColorID.Alt);
				}
				else
				{
					GUIUtils.SetActiveColorSwatch(widget, ColorID.Default);
				}
			}
		}

		public void SetSuperpower(EntityUpgrade entityUpgrade)
		{
			currentSuper = entityUpgrade;
			//enable/disable pages, depending on view type
			basicInfoContainer.gameObject.SetActive(false);
			superPowerInfo.gameObject.SetActive(true);
			healthBarParent.SetActive(false);
			statsSection.gameObject.SetActive(false);
			superStats.gameObject.SetActive(true);

			// The old icon is cleared at once, so the previous picture doesn't stay visible while
			// the new texture loads.
			icon.mainTexture = null;
			++requestIndex;

			// A captured copy of the counter: if either setter runs again before this load
			// finishes, requestIndex moves on and this texture is dropped. Example: request 4
			// starts, then 5; when texture 4 arrives, 4 != 5, so it is ignored.
			var request = requestIndex;
			bundledTextureLibrary.LoadGenericTexture(entityUpgrade.iconId, (t) =>
			{
				if (request == requestIndex)
				{
					icon.mainTexture = t;
				}
			});

			var component = superPowersService.GetSuperPowerComponentInfo(entityUpgrade.entityId);
			superStats.SetSuper(component);
			nameLabel.SetLabel(entityUpgrade.classId);
			levelLabel.SetLabel(entityUpgrade.upgradeLevel.ToString());
			
			if (superDescription != null)
			{
				superDescription.SetLabel(entityUpgrade.descriptionId);
			}
			// For a superpower the health text, bar and damage-over-time labels are set to
			// placeholders, with the bar full.
			healthLabel.SetLabel("-/-");
			healthBarFill.rightAnchor.relative = 1.0f;
			heatlhDotDamageLabel.SetLabel(" ");
			heatlhDotTurnCountLabel.SetLabel(" ");
		}

		public void SetVisualMode(bool visible, bool animated)
		{
			infoContainerPresentable.SetVisible(visible, animated);
		}

		void UpdateMainInfoSection()
		{
			GUIUtils.SetActiveColorSwatch(basicInfoContainer, isEnemy ? ColorID.ETC_HUD_Root_2 : ColorID.ETC_HUD_Root_1, true, 0.1f);

			// The panel moves only when both anchors are assigned; otherwise it stays where it is.
			if (friendPosition != null && enemyPosition != null)
			{
				basicInfoContainer.transform.position = isEnemy ? enemyPosition.position : friendPosition.position;
			}

			icon.mainTexture = null;
			++requestIndex;

			var request = requestIndex;
			bundledTextureLibrary.LoadUnitTexture(unitModel.GetVisualId(), (t) =>
			{
				if (request == requestIndex)
				{
					icon.mainTexture = t;
				}
			});

			nameLabel.SetLabel(unitModel.unitClass);
			var upgrade = unitModel.upgrade_level;
			levelLabel.SetLabel(upgrade.ToString());

			healthLabel.SetLabel("{0}/{1}", unitModel.hp.ToString(), unitModel.hpMax.ToString());
			// The fill is hp over hpMax clamped to 0..1, so 30 of 120 hp gives 0.25, and the
			// damage preview starts at the same width.
			healthBarFill.rightAnchor.relative = Mathf.Clamp01((float)unitModel.hp / unitModel.hpMax);
			healthBarDotDamagePreview.rightAnchor.relative = Mathf.Clamp01((float)this.unitModel.hp / this.unitModel.hpMax);
			// Anchors are refreshed right away so the new relative widths take effect.
			healthBarFill.UpdateAnchors();
			GUIUtils.UpdateAnchorsInAllChildren(basicInfoContainer.gameObject);
		}

		void UpdateStatsSection(TileModel tile)
		{
			// The stats section receives the GameObject services before SetUnit is called on it.
			statsSection.unitGameObjectService = unitGameObjectService;
			statsSection.buildingGameObjectService = buildingGameObjectService;
			statsSection.SetUnit(unitModel, true, tile);
		}
	}
}
