/*
 * Builds the profile's achievement list and handles claiming rewards. Each time the mediator is
 * enabled, it clears the grid and creates one cell per achievement that the rewards service
 * reports as available. Each cell gets its progress, the summed counts of its prerequisite events,
 * and reward product data that arrives later through a callback. A click on a cell's collect
 * button asks the rewards service to claim that achievement, subject to a cooldown timer. When the
 * claim response signal fires, the currency balance is updated, a hard-currency trail plays from
 * each claimed cell, and each finished trail rebuilds the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class AchievementsProfileMediator : ListenerMediator
	{
		 
		
		[Inject] public AchievementsProfileView view { get; set; }
		[Inject] public ClaimAchievementResponseSignal claimAchievementResponseSignal { get; set; }
		[Inject] public AchievementOperationSignal claimAchievement { get; set; }
		[Inject] public IProductService productService { get; set; }
		[Inject] public IRewardsService rewardsService { get; set; }
		[Inject] public ITravelTrailsService trailsService { get; set; }

		public override void OnRegister ()
		{
			base.OnRegister ();
		}

		protected override void OnEnable ()
		{
			base.OnEnable ();
			RefreshAchievements();
		}

		protected override void RegisterListeners ()
		{
			RegisterListener<ClaimAchievementResponseVO>(claimAchievementResponseSignal, OnClaimResponseArrived);
		}

		/// <summary>
		/// Mirrors the grid's current children. It is cleared together with the grid so that the
		/// claim-response lookup only matches cells that still exist.
		/// </summary>
		private List<NewAchievementsCellView> cells = new List<NewAchievementsCellView>();
		/// <summary>
		/// Time.time before which collect clicks are ignored. It starts at 0, so the first click
		/// always passes.
		/// </summary>
		private float claimAchievementLockTimer;
		/// <summary>
		/// Example: a claim sent at 10s blocks further claims until 13s.
		/// </summary>
		const float MIN_WAIT_TIME_BETWEEN_CLAIMS = 3f;

		private void RefreshAchievements()
		{
			// The old cells are destroyed before repopulating; otherwise each refresh would append
			// a second copy of every achievement.
			GameObjectUtil.DestroyAllChildren(view.achievementsGrid.transform);
			cells.Clear();

			foreach(AchievementVO vo in rewardsService.AvailableAchievements())
			{
				
				#region create an object and populate it

				GameObject achievementCell = NGUITools.AddChild(view.achievementsGrid.gameObject, view.achievementCellPrefab);
				var achievementView = achievementCell.GetComponent<NewAchievementsCellView> ();

				float progress = rewardsService.GetAchievementProgress (vo);
				int totalConsequenceForVO = 0;
				int consequenceCountForVO = 0;
				// Counts and totals are summed across all prerequisites. For example, totals of 5
				// and 10 with recorded events 2 and 7 give 9 of 15.
				foreach(AchievementPrerequisiteEventVO prerequisiteEventVO in vo.prerequisite_events)
				{
					int numberOfConsequences = rewardsService.GetNumberOfEvents (prerequisiteEventVO.event_id);
					consequenceCountForVO += numberOfConsequences;
					totalConsequenceForVO += prerequisiteEventVO.total;
				}
				achievementView.InitWithAchievementVO(vo, progress, consequenceCountForVO, totalConsequenceForVO);

				// Only the first reward entry id is requested. The cell fills in its reward when
				// OnRewardReceived is called back, which can be after the cell is already shown.
				productService.RequestProductEntry(vo.reward_entry_ids[0], null,  new ProductEntryResponseHandler(achievementView.OnRewardReceived));
				// Every cell shares this one handler; the handler works out which cell was clicked
				// from the input's parents.
				achievementView.collectButton.inputClickSignal.AddListener(OnAchievementCollectClicked);

				cells.Add(achievementView);

				#endregion
			}


			// Tells the NGUI grid to lay out the newly added children.
			view.achievementsGrid.repositionNow = true;
		}

		private void OnAchievementCollectClicked(InputDetectable input)
		{
			NewAchievementsCellView cellView = input.GetComponentInParent<NewAchievementsCellView>();

			// A click inside the cooldown window is dropped without sending any claim.
			if(Time.time < claimAchievementLockTimer)
				return;
			
			rewardsService.ClaimAchievement(cellView.associatedAchievementVo.id);
			// The cooldown starts when the claim is sent, whatever the response turns out to be.
			claimAchievementLockTimer = Time.time + MIN_WAIT_TIME_BETWEEN_CLAIMS;

		}

		private void OnClaimResponseArrived(ClaimAchievementResponseVO vo)
		{
			trailsService.SetUpdateBalance(vo.currency_balance);

			// For each cell, every response entry with a matching achievement id plays one trail
			// from that cell's trailSource.
			foreach(NewAchievementsCellView cell in cells)
			{
				foreach(AchievementResponseVO responseVO in vo.achievements)
				{
					if(responseVO.achievement_id == cell.associatedAchievementVo.id)
					{
						// OnTrailDone runs once per trail, so claiming several achievements
						// rebuilds the list once for each of them.
						trailsService.PlayProfileTrail(cell.trailSource,TrailType.HardCurrency, null, OnTrailDone, true);
					}


				}
			}
		}

		private void OnTrailDone()
		{
			RefreshAchievements();
		}
	}
}
