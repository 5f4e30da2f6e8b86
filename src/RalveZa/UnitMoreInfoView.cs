/*
 * Popup that shows one entity upgrade (unit, building or super power) with its level, rarity and
 * stats. It can also show the upgrade cost, achievement progress and unlock tier, and it runs the
 * upgrade purchase. SetEntity fills it through a coroutine that also stores associatedEntity,
 * price, canAfford, xpToGrant and trailSource. OnButtonClicked and PlayXPTrails later read that
 * state, so they act on the last entity shown. Opening may hide the brick set and always locks the
 * match camera, and OnCancelClicked and OnUnitUpgrade undo both on close.
 */
namespace RalveZa
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using strange.extensions.mediation.impl;
	using UnityEngine;

	public class UnitMoreInfoView : View
	{
		/// <summary>
		/// Background heights used when any bottom section is shown (achievement, lock info or
		/// upgrade) and when none is.
		/// </summary>
		public int bgLengthWithExtras = 1196;
		public int bgLengthNoExtras = 960;
		public float upgradeCloseWaitDuration = 2f;
		/// <summary>
		/// PlayXPTrails maps the XP reward onto a particle count. A reward of minXpReward gives
		/// minXpSwarmCount and a reward of maxXpReward gives maxXpSwarmCount, shaped by
		/// swarmCountExponent.
		/// </summary>
		public int minXpReward = 25;
		public int maxXpReward = 3000;
		public int minXpSwarmCount = 5;
		public int maxXpSwarmCount = 20;
		public float swarmCountExponent = 1f;

		[Inject]
		public ITravelTrailsService trailsService { get; set; }

		[Inject]
		public IAudioService audioService { get; set; }		
		[Inject]
		public UpgradeUnitButtonClickedSignal unitUpgradeButtonClickedSignal { get; set; }

		[Inject]
		public IEntityUpgradeService entityUpgradeService { get; set; }

		[Inject]
		public IPurchaseService purchaseService { get; set; }

		[Inject]
		public IUnitDataProvider unitData { get; set; }

		[Inject]
		public ICredDataProvider credData { get; set; }

		[Inject]
		public ISuperPowersService superPowersService { get; set; }

		[Inject]
		public IMessageService messageService { get; set; }

		[Inject]
		public IProductCatalogDataProvider productCatalogData { get; set; }

		[Inject]
		public ShowShopSignal showShopSignal { get; set; }

		[Inject]
		public UnitUpgradedSignal unitUpgradedSignal { get; set; }

		[Inject]
		public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }

		[Inject]
		public UnitMoreInfoWindowDismissedSignal unitMoreInfoWindowDismissedSignal { get; set; }

		[Inject]
		public SetMatchCameraLockedSignal setMatchCameraLockedSignal { get; set; }

		public LocalizedLabel headline;
		public LocalizedLabel descLabel;
		public LocalizedLabel rarityLabel;
		public LocalizedLabel levelLabel;
		public GameObject upgrageButtonParent;
		public UnitCollectionButtonView buttonView;
		public BasicButtonWithCost upgradeButton;
		public GameObject upgradeButtonMaxLevelGo;
		public BasicButtonView useButton;
		public InputDetectable cancelInputDetectable;
		public InputDetectable useInputDetectable;
		public LocalizedLabel xpLabel;
		public ProgressionAchievementInfoView achievementInfo;
		public UIWidget backgroundPlate;
		public HudUnitInfoStatsSectionView unitStats;
		public HudSuperPowerStatsSectionView superStats;
		public GameObject cannotAffordWarning;
		public UnitCollectionManagementView parentView;
		public GameObject lockInfoGo;
		public LocalizedLabel lockInfoTier;

		private static AudioInfoVO audioInfoPointsStart;
		private static AudioInfoVO audioInfoPointsEnd;

		private EntityUpgrade associatedEntity;

		/// <summary>
		/// Card that the Use input acts on. It is set through the handler view and read by
		/// UnitMoreInfoMediator.
		/// </summary>
		public UnitCollectionButtonSelectionView associatedButton;
		private int statCount;

		private GameObject trailSource;
		private int xpToGrant;
		private bool canAfford;
		private Dictionary< string, int > price;
		private bool isUpgrading;
		private bool hideTappi;
		
		/// <summary>
		/// Reactivates the upgrade button's object on every reopen. Whether the button is enabled
		/// is decided again in SetEntityCoroutine.
		/// </summary>
		private void OnEnable()
		{
			upgradeButton.gameObject.SetActive( true );
		}

		public void SetAssociatedButton( UnitCollectionButtonSelectionView button )
		{
			associatedButton = button;
		}

		public void SetToHideTappi( bool active )
		{
			hideTappi = active;
		}

		public void SetEntity( UnitCollectionButtonData buttonData, bool showUpgradeButtons = true, bool canUpgrade = true, bool showAchievementInfo = false, UnitModel unitModelIn = null, bool showLockInfo = false )
		{
			StartCoroutine( SetEntityCoroutine( buttonData, showUpgradeButtons, canUpgrade, showAchievementInfo, unitModelIn, showLockInfo ) );
		}

		private static AudioInfoVO audioShowDialog;
		private static AudioInfoVO audioHideDialog;

		private IEnumerator SetEntityCoroutine( UnitCollectionButtonData buttonData, bool showUpgradeButtons = true, bool canUpgrade = true, bool showAchievementInfo = false, UnitModel unitModelIn = null, bool showLockInfo = false )
		{
			this.associatedEntity = buttonData.entityUpgrade;
			this.isUpgrading = canUpgrade;

			this.buttonView.UpdateValues( buttonData );
			
			// If we are supplied UnitModel instance we are viewing an actual unit not Entity (it does not have upgrade level)
			if( unitModelIn != null || !showUpgradeButtons )
			{
				this.buttonView.SetLevelContainerEnabled( false );
			}
			
			this.upgrageButtonParent.SetActive( showUpgradeButtons );

			this.useButton.SetButtonEnabled( !buttonData.alreadyInUse );

			// The steps above only touch serialized references, so they run at once. From here the
			// coroutine waits frame by frame until injection supplies entityUpgradeService,
			// because the handler view calls SetEntity right after instantiating the popup.
			while( entityUpgradeService == null )
			{
				yield return null;
			}

			// Hiding the brick set here pairs with showing it again in OnCancelClicked and
			// OnUnitUpgrade, and all three check the same hideTappi value.
			if( this.hideTappi )
			{
				this.brickSetVisibilitySignal.Dispatch( false );
			}

			this.setMatchCameraLockedSignal.Dispatch( true );

			// Set when the achievement, lock or upgrade section is shown, and it picks the
			// background height. With the defaults, any of those sections gives 1196 and none
			// gives 960.
			bool bottomInfoShown = false;

			// determine if we are showing the achievement info or not
			if( showAchievementInfo )
			{
				if( this.achievementInfo != null )
				{
					bottomInfoShown = true;
					this.achievementInfo.gameObject.SetActive( true );
					this.achievementInfo.SetUnitData( this.associatedEntity.classId );
				}
			}
			else if( this.achievementInfo != null )
			{
				this.achievementInfo.gameObject.SetActive( false );
			}

			this.lockInfoGo.SetActive( showLockInfo );
			if( showLockInfo )
			{
				bottomInfoShown = true;

				// If several tiers unlock the class, the last one in tierData wins. If none does,
				// the label keeps the fallback text.
				string tierName = "UNKNOWN";
				foreach ( var t in credData.tierData )
				{
					if( t.unlocked_unit_classes.Contains( buttonData.entityUpgrade.classId ) )
					{
						tierName = t.name;
					}
				}

				this.lockInfoTier.SetLabel( tierName );
			}

			if( showUpgradeButtons )
			{
				bottomInfoShown = true;

				// price and canAfford are kept for OnButtonClicked. They are refreshed only when
				// upgrade buttons are shown, so a call without those buttons leaves the previous
				// values in place.
				this.price = entityUpgradeService.GetUpgradeCost( associatedEntity );

				// An empty cost hides the cost display and shows the max-level marker in its
				// place.
				var showCost = this.price.Count > 0;
				this.canAfford = purchaseService.ValidatePayment( this.price );

				this.upgradeButton.SetCostContent( this.price, this.canAfford, this.purchaseService.IsFree( this.price ) );
				this.upgradeButton.SetButtonEnabled( canUpgrade );
				this.upgradeButton.SetCostVisible( showCost );

				if( this.upgradeButtonMaxLevelGo != null )
				{
					this.upgradeButtonMaxLevelGo.SetActive( !showCost );
				}
			}
			backgroundPlate.height = bottomInfoShown ? bgLengthWithExtras : bgLengthNoExtras;

			// for now show the difference between the two upgrade level

			// show both the current stats and the next 
			EntityUpgrade nextUpgrade = entityUpgradeService.GetNextUpgrade( associatedEntity );

			string displayName = string.Empty;
			string displayDesc = string.Empty;

			// Super powers take their catalog name from the ability id and preview the next level
			// only while upgrading. Every other type uses the entity id and the unit stats
			// section. nextUpgrade may be null, in which case no preview is shown.
			if( associatedEntity.type == EntityUpgradeType.SuperPower )
			{
				unitStats.gameObject.SetActive( false );
				superStats.gameObject.SetActive( true );

				SuperPowerComponentVO ability = superPowersService.GetSuperPowerComponentInfo( associatedEntity.entityId );
				SuperPowerComponentVO upgradedAbility = null;
				if( nextUpgrade != null )
				{
					upgradedAbility = superPowersService.GetSuperPowerComponentInfo( nextUpgrade.entityId );
				}

				displayName = productCatalogData[ ability.id ].name;
				displayDesc = productCatalogData[ ability.id ].description;

				superStats.SetSuper( ability, isUpgrading ? upgradedAbility : null );
			}
			else
			{
				displayName = productCatalogData[ associatedEntity.entityId ].name;
				displayDesc = productCatalogData[ associatedEntity.entityId ].description;

				unitStats.gameObject.SetActive( true );
				superStats.gameObject.SetActive( false );

				UnitModel unit = unitModelIn;

				// if no unit model is supplied we are upgrading an entity, so we look up an example unit
				if( unit == null )
				{
					// TryGetValue leaves unit null when the entity has no example model.
					unitData.allUnitModels.TryGetValue( associatedEntity.entityId, out unit );
				}

				if( isUpgrading == false || nextUpgrade == null )
				{
					unitStats.SetUnit( unit );
				}
				else
				{
					UnitModel upgradedUnit;
					// Reached only when isUpgrading is true and a next upgrade exists.
					unitData.allUnitModels.TryGetValue( nextUpgrade.entityId, out upgradedUnit );
					unitStats.SetUnitUpgrade( unit, upgradedUnit );
				}
			}

			descLabel.SetLabel( displayDesc );
			
			// trailSource points at the XP label after every SetEntity, even when canUpgrade hides
			// the label.
			xpToGrant = entityUpgradeService.GetUpgradeXP( associatedEntity );
			xpLabel.SetLabel( "UNIT_EARN_XP", xpToGrant.ToString() );
			xpLabel.gameObject.SetActive( canUpgrade );
			this.trailSource = xpLabel.gameObject;

			int levelToDisplay = associatedEntity.upgradeLevel;

			// Unit model gets supplied if we are displaying an actual unit - if this is the case we need to grab upgrade level from model
			if( unitModelIn != null )
			{
				levelToDisplay = unitModelIn.upgrade_level;
			}

			this.headline.SetLabel( displayName );
			this.levelLabel.SetLabel( levelToDisplay.ToString() );
			
			// set rarity tag color
			var levelTarget = this.levelLabel.transform;
			// Each child of the level label is a rarity tag, and only the one named after rarityId
			// stays active.
			foreach ( Transform rarityTransform in levelTarget.GetChildren() )
			{
				rarityTransform.gameObject.SetActive( rarityTransform.name == associatedEntity.rarityId );
			}
			// set rarity Name
			this.rarityLabel.gameObject.SetActive( associatedEntity.type != EntityUpgradeType.Building );

			// Level 3 gives the UNIT_LEVEL_TYPE text with 3 and the localized rarity name, while
			// level 0 shows the rarity key alone. Buildings never show this label.
			if( levelToDisplay > 0 )
			{
				this.rarityLabel.SetLabel( "UNIT_LEVEL_TYPE", levelToDisplay.ToString(), Localization.Get( associatedEntity.rarityId ) );
			}
			else
			{
				this.rarityLabel.SetLabel( associatedEntity.rarityId );
			}
			
			if( buttonData.rarityColors != null )
			{
				this.rarityLabel.SetColor( buttonData.rarityColors.uiDarkTintColor );
			}
			else
			{
				this.rarityLabel.SetColor( Color.white );
			}

			// Waits for injection of the audio service before playing the open sound. The audio
			// lookup is cached in a static field on first use and shared by all instances.
			while( audioService == null )
			{
				yield return null;
			}
			audioService.PlayFX( audioShowDialog ?? (audioShowDialog = audioService.GetAudioInfo( -2074128043 )), 1f, false );
		}

		/// <summary>
		/// Without enough funds, the popup shows the shortfall message and closes. It does this
		/// without the dismissal signal, brick visibility and camera-lock reset that
		/// OnCancelClicked sends. With enough funds, it dispatches the upgrade request and disables
		/// the button, so further clicks send nothing until SetEntity enables it again.
		/// </summary>
		public void OnButtonClicked( BasicButtonView button )
		{
			if( !this.canAfford )
			{
				//Show cannot afford notice
				this.purchaseService.ShowInsufficientFundsMessage( this.price );
				this.gameObject.SetActive( false );
				this.audioService.PlayFX( audioHideDialog ?? (audioHideDialog = audioService.GetAudioInfo( 953844144 )), 1f, false );
			}
			else
			{
				unitUpgradeButtonClickedSignal.Dispatch( associatedEntity );

				upgradeButton.SetButtonEnabled( false );

				PlayXPTrails();
			}
		}

		public void OnCancelClicked( InputDetectable input )
		{
			if( this.hideTappi )
			{
				this.brickSetVisibilitySignal.Dispatch( true );
			}

			this.setMatchCameraLockedSignal.Dispatch( false );

			unitMoreInfoWindowDismissedSignal.Dispatch();
			this.gameObject.SetActive( false );

			this.audioService.PlayFX( audioHideDialog ?? (audioHideDialog = audioService.GetAudioInfo( 953844144 )), 1f, false );
		}

		/// <summary>
		/// Closes the popup the same way as OnCancelClicked, but without the closing sound.
		/// </summary>
		public void OnUnitUpgrade( UnitUpgradedSignalParams upgrade )
		{
			// The mediator hears every upgrade, also those made elsewhere while the popup is closed.
			if( !this.gameObject.activeSelf )
			{
				return;
			}

			if( this.hideTappi )
			{
				this.brickSetVisibilitySignal.Dispatch( true );
			}

			this.setMatchCameraLockedSignal.Dispatch( false );

			unitMoreInfoWindowDismissedSignal.Dispatch();
			this.gameObject.SetActive( false );
		}

		/// <summary>
		/// Sends XP particles from the XP label to the player level label in the info bar. With the
		/// defaults, 25 XP gives 5 particles and 3000 XP gives 20. For 1500 XP, 1475/2975 ≈ 0.496,
		/// times 15 ≈ 7.4, truncated to 7, which gives 12. Nothing clamps the reward to 25..3000.
		/// </summary>
		private void PlayXPTrails()
		{
			if( trailSource == null )
			{
				return;
			}

			var info = UIPrefabDataBase.ViewByViewId( ViewId.INFO_BAR );
			var infoView = info.view.GetComponent<InfoBarView>();
			var playerProfileInfo = infoView.playerProfileView;

			float normalisedXp = (float) ( this.xpToGrant - this.minXpReward ) / ( this.maxXpReward - this.minXpReward );
			normalisedXp = Mathf.Pow( normalisedXp, this.swarmCountExponent );
			int swarmAmount = this.minXpSwarmCount + (int) ( normalisedXp * ( this.maxXpSwarmCount - this.minXpSwarmCount ) );

			trailsService.PlaySwarm( this.trailSource, playerProfileInfo.playerLevelLabel.gameObject,
				TrailType.XP, swarmAmount, null, null, null,
				 audioInfoPointsStart ?? ( audioInfoPointsStart = this.audioService.GetAudioInfo( 283651102 ) ),
				audioInfoPointsEnd ?? ( audioInfoPointsEnd = this.audioService.GetAudioInfo( 214806423 ) ) );
		}
	}
}
