/*
 * Presents one player's bar: profile, name, level, HQ health and funds. Init binds the player and
 * looks up their HQ building. It colours and sizes the health bar from it, seeds both funds
 * containers, and then dispatches playerChangedSignal so the mediator fills in the remaining
 * details. Health values always come from the HQ building's current hp. Funds animations are
 * suppressed until the bar's presentable view reports Presented.
 */
using System.Linq;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace RalveZa
{
	/// <summary> Player items UI display, handles value presentation in HUD, like profile picture, names, health level, etc</summary>
	[RequireComponent(typeof(UIWidget))]
	[RequireComponent(typeof(AnimatedPresentableView))]
	public class HudPlayerContainerView : View
	{
		[Inject]
		public IPlayerColorService playerColorService {get;set;}

		public HudPlayerHealthBarView healthBar;
		public HudPlayerFundsContainerView fundsContainer;
		public HudPlayerFundsContainerView fundsContainer2;
		public UIWidget profileContainer;
		public UITexture profileTexture;
		public LocalizedLabel levelLabel;
		public LocalizedLabel nameLabel;
		public UIWidget nameContainer;

		public readonly Signal playerChangedSignal = new Signal();

		public AnimatedPresentableView presentableView {get; private set;}

		public UIWidget widget {get; private set;}
		public PlayerStateModel associatedPlayer {get; private set;}

		public BuildingModel playerHqBuilding {get; private set;}
		/// <summary>
		/// Reads live hp from the HQ building found in Init, or 0 when the player has none.
		/// </summary>
		public int playerHqBuildingHp { get { return playerHqBuilding == null ? 0 : playerHqBuilding.associatedUnitBuilding.hp; } }

		protected override void Awake()
		{
			base.Awake();
			presentableView = GetComponent<AnimatedPresentableView>();
			widget = GetComponent<UIWidget>();
		}

		public void Init(PlayerStateModel player, bool hqHealthBarsEnabled)
		{
			associatedPlayer = player;
			// Takes the first building whose unit class is "HQ"; null if there is none.
			playerHqBuilding = player.buildings.FirstOrDefault(b => b.associatedUnitBuilding.unitClass == "HQ");

			Color playerColor = playerColorService.colorOptions[player.matchSettings.selectedColorIndex];
			// Without an HQ the bar uses a max of 100; an HQ with hpMax 250 makes 125 hp show as
			// half.
			int maxHp = playerHqBuilding == null ? 100 : playerHqBuilding.associatedUnitBuilding.hpMax;
			healthBar.Init(hqHealthBarsEnabled, maxHp, playerColor);
			UpdateFunds(associatedPlayer.funds, associatedPlayer.funds, false);
			// Dispatched last so the mediator sees the player, HQ and funds already set.
			playerChangedSignal.Dispatch();
		}

		public void UpdateValues(PlayerVO playerVO, bool isCurrentPlayer)
		{
			nameLabel.localizedText = playerVO.name;
			// Passing the same value twice makes the health bar snap to the current HQ hp instead
			// of animating.
			UpdateHealth(playerHqBuildingHp, playerHqBuildingHp, false);

			if(isCurrentPlayer)
			{
				UpdateFunds(associatedPlayer.funds, associatedPlayer.funds, false);
			}
		}

		public void UpdateHealth(int initialHealth, int newHealth, bool animate = true)
		{
			// The target value is read from playerHqBuildingHp, not from the newHealth argument.
			healthBar.UpdateHealth(initialHealth, playerHqBuildingHp, animate);
		}

		public void UpdateFunds(int initialAmount, int newAmount, bool animate = true)
		{
			// While the bar is hidden or mid-transition, updates are applied without particles.
			if(presentableView.state != PresentState.Presented)
			{
				animate = false;
			}
			fundsContainer.UpdateFunds(initialAmount, newAmount, animate);
			fundsContainer2.UpdateFunds(initialAmount, newAmount, animate);
		}

		public void PreviewFunds(int initialAmount, int newAmount, bool animate = true)
		{
			// Only the first funds container shows a preview.
			fundsContainer.PreviewFunds(initialAmount, newAmount);
		}

		private void AnimEvent_SetAnchorsUpdateOn()
		{
			// Animation event: makes the bar's anchors recalculate every frame while it moves.
			GUIUtils.SetAnchorsUpdateMode(gameObject, UIRect.AnchorUpdate.OnUpdate);
		}

		private void AnimEvent_SetAnchorsUpdateOff()
		{
		}

		private void AnimEvent_OpenBarFillShutters()
		{
			healthBar.SetShutterState(true);
		}

		private void AnimEvent_CloseBarFillShutters()
		{
			healthBar.SetShutterState(false);
		}
	}
}
