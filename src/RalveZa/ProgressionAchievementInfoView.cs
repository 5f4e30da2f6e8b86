/*
 * Shows a unit's achievement state: a description, a progress label and fill bar, per-achievement
 * progress sprites, a claim button, and the reward of the current achievement. SetUnitData is the
 * entry point. It runs again after a claim succeeds (UpdateClaimedState) and two real-time seconds
 * after a failure message (SetFailedState), so in both cases the view is rebuilt from the rewards
 * service. During a claim, SetProcessClaimAchievementState hides the button and shows the
 * processing indicator. PrepareRewardTrails copies the reward cell's trail source ahead of time;
 * PlayTrails then plays and destroys that copy, or dispatches the balance update directly when no
 * copy exists.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa {
	public class ProgressionAchievementInfoView : View {
		/// <summary>
		/// Three claimed achievements mark the unit's set as finished: the bar is forced full, the
		/// reward cell is hidden and completedGo is shown. SetProgressSprites also does nothing for
		/// units with fewer achievements than this.
		/// </summary>
		private const int MAX_ACHIEVEMENTS = 3;
		public GameObject[] completedMarkers;
		public LocalizedLabel descriptionLabel;
		public GameObject progressRoot;
		public UISprite progressFillSprite;
		public LocalizedLabel progressLabel;
		public List<UISprite> progressCompletedSprites;
		public List<UISprite> progressRequiredSprites;
		public RewardWindowView rewards;
		[Inject]
		public IRewardsService achievementService { get; set; }
		[Inject]
		public IProductService productService { get; set; }
		[Inject]
		public IBadgesService badgesService { get; set; }
		[Inject]
		public ITravelTrailsService trailsService { get; set; }
		[Inject]
		public UpdateBalanceSignal updateBalanceSignal { get; set; }
		public GameObject completedGo;
		public GameObject processingClaimGo;
		public BasePresentableView loadingIndicatorPresentable;
		/// <summary>
		/// A ready achievement alone does not show the claim button; this flag must also be true.
		/// </summary>
		public bool canClaim = false;
		public BasicButtonView claimButton;
		public AttentionStateHelper canBeClaimedState;
		public GameObject canClaimIndicator;
		public string unitId;
		/// <summary>
		/// Copy made by CreateTrailSource. PlayTrails uses it and then destroys it, so
		/// PrepareRewardTrails has to run again before each play.
		/// </summary>
		private GameObject trailSource;

		/// <summary>
		/// The id is stored first because SetProgressSprites and the later refreshes read unitId.
		/// When a claim is possible, the progress label is blanked with a single space and the
		/// check further down leaves it blank, so the button takes the place of the progress text.
		/// </summary>
		public void SetUnitData(string id) {
			unitId = id;
			AchievementVO ready = achievementService.UnitAchievementReadyToClaim(id);
			if (canClaimIndicator != null) {
				canClaimIndicator.SetActive(ready != null);
			}
			if (canBeClaimedState != null) {
				canBeClaimedState.SetActive(ready != null);
			}
			if (claimButton != null) {
				if (ready != null && canClaim) {
					claimButton.gameObject.SetActive(true);
					SetProgressDescription(" ");
				} else {
					claimButton.gameObject.SetActive(false);
				}
			}
			// The claimed count drives both the sprites and the finished state. For example, with
			// 3 claimed the bar is set to 1.0 even if the current achievement reports less.
			int completedAchievements = achievementService.UnitAchievementsClaimedCount(id); 
			SetProgressSprites(completedAchievements);
			AchievementVO achievement = achievementService.UnitAchievement(id);
			if (achievement != null) {
				SetDescription(achievement.description);
				// Reads the button state set above; with no claimButton the progress text is
				// always shown.
				if (claimButton == null || !claimButton.gameObject.activeSelf) {
					SetProgressDescription(achievementService.GetFormattedAchievementProgress(achievement)); 
				}
				SetCurrentAchievementProgress(achievementService.GetAchievementProgress(achievement));

				if (rewards != null) {

					// A finished unit needs no next reward. Otherwise the first reward entry of
					// the current achievement is requested, and OnRewardReceived fills the cell
					// when the response arrives.
					if (completedAchievements >= MAX_ACHIEVEMENTS) {
						SetCurrentAchievementProgress(1.0f);
						rewards.rewardCellFixed.gameObject.SetActive(false);
					} else {
						rewards.rewardCellFixed.gameObject.SetActive(true);
						productService.RequestProductEntry(achievement.reward_entry_ids[0], null, OnRewardReceived);
					}
				}
			} else {
				// Without a current achievement the method returns here, so completedGo keeps
				// whatever state it had.
				SetDescription("ACHIEVEMENT_MISSING");
				return;
			}
			
			if (completedGo != null) {
				completedGo.SetActive(completedAchievements >= MAX_ACHIEVEMENTS);
			}
		}

		public void SetProcessClaimAchievementState() {
			if (processingClaimGo != null) {
				processingClaimGo.gameObject.SetActive(true);
				loadingIndicatorPresentable.PresentView();
			}
			if (claimButton != null) {
				claimButton.gameObject.SetActive(false);
			}
		}

		public void PrepareRewardTrails() {
			StartCoroutine(CreateTrailSource());
		}

		/// <summary>
		/// The reward cell may not have its trail source yet. This polls up to five times, 0.3
		/// seconds apart (about 1.5 seconds at most), and copies the source under the same parent
		/// once it is found; if it never appears, trailSource is left unchanged.
		/// </summary>
		private IEnumerator CreateTrailSource ()
		{
			GameObject trailSourceObject = rewards.rewardCellFixed.GetTrailScource();
			for (int i = 0; i < 5; i++) {
				if (trailSourceObject == null) {
					yield return new WaitForSeconds(0.3f);
					trailSourceObject = rewards.rewardCellFixed.GetTrailScource();
				} else {
					break;
				}
			}
			if (trailSourceObject != null) {
				trailSource = GameObject.Instantiate(trailSourceObject, trailSourceObject.transform.parent) as GameObject;
			}
		}

		/// <summary>
		/// Chooses the hard or soft currency trail from the reward cell's currency type and hands
		/// the balance to the trails service. Without a prepared source, updateBalanceSignal is
		/// dispatched at once with the same balance.
		/// </summary>
		public void PlayTrails (List<ItemVO> balance) {
			if (trailSource != null) {
				trailsService.SetUpdateBalance(balance);
				if (rewards.rewardCellFixed.GetCurrencyType() == CurrencyType.CURRENCY_HARD) {
					trailsService.PlayProfileTrail(trailSource, TrailType.HardCurrency, null, null, true, null, GetComponentInParent<UIPanel>());
				} else {
					trailsService.PlayProfileTrail(trailSource, TrailType.SoftCurrency, null, null, true, null, GetComponentInParent<UIPanel>());
				}
				GameObject.Destroy(trailSource);
			} else {
				updateBalanceSignal.Dispatch(balance, false);
			}
		}

		public void UpdateClaimedState(string achievementId) {
			if (processingClaimGo != null) {
				processingClaimGo.gameObject.SetActive(false);
				loadingIndicatorPresentable.HideView();
			}
			badgesService.UpdateKnownBadges();
			SetUnitData(unitId);
		}

		/// <summary>
		/// The exception is not used. The failure text stays for two real-time seconds, which time
		/// scale does not affect, and then SetUnitData restores the normal state.
		/// </summary>
		public void SetFailedState(System.Exception ex) {
			StartCoroutine(SetFailureString("ACHIEVEMENTS_FAILURE"));
		}

		private IEnumerator SetFailureString(string failure) {
			if (processingClaimGo != null) {
				processingClaimGo.gameObject.SetActive(false);
				loadingIndicatorPresentable.HideView();
			}
			progressLabel.SetLabel(failure);
			yield return new WaitForSecondsRealtime(2.0f);
			SetUnitData(unitId);
		}

		public void SetDescription(string description) {
			if (descriptionLabel != null) {
				descriptionLabel.SetLabel(description);
			}
		}

		public void SetProgressDescription(string progress) {
			if (progressLabel != null) {
				progressLabel.SetLabel(progress);
			}
		}

		/// <summary>
		/// When every achievement is claimed, each slot's completed sprite is stretched to full
		/// width. Otherwise each slot is shown as completed only if its event ratio reaches 1. For
		/// example, with completed = 1: slot 0 at 4 of 4 events shows its completed sprite, slot 1
		/// at 2 of 4 (0.5) shows only its required sprite, and slot 2 (forced to 0) does the same.
		/// </summary>
		public void SetProgressSprites(int completed) {
			List<AchievementVO> achievements = achievementService.UnitAchievements(unitId);
			if (achievements.Count < MAX_ACHIEVEMENTS) {
				return;
			}
			if (completed == achievements.Count) {
				for (int i = 0; i < completed; i++) {
					bool hasCompletedSprite = progressCompletedSprites != null && progressCompletedSprites.Count > i;
					bool hasRequiredSprite = progressRequiredSprites != null && progressRequiredSprites.Count > i;
					if (hasRequiredSprite) {
						progressRequiredSprites[i].gameObject.SetActive(true);
					}
					if (hasCompletedSprite) {
						progressCompletedSprites[i].gameObject.SetActive(true);
						progressCompletedSprites[i].rightAnchor.relative = 1.0f;
						progressCompletedSprites[i].UpdateAnchors();
					}
				}
			} else {
				for (int i = 0; i < progressRequiredSprites.Count; i++) {
					bool hasCompletedSprite = progressCompletedSprites != null && progressCompletedSprites.Count > i;
					bool hasRequiredSprite = progressRequiredSprites != null && progressRequiredSprites.Count > i;
					AchievementProgressTuple progressTuple = achievementService.GetAchievementProgressTuple(achievements[i]);
					// Slots beyond the index of the next unclaimed achievement count as zero
					// whatever their event counts. The clamp keeps an overshoot such as 5 of 4 at
					// 1.
					float progress = i <= completed ? (float)progressTuple.completedEvents / progressTuple.requiredEvents : 0.0f;
					progress = Mathf.Clamp(progress, 0.0f, 1.0f);
					if (progress >= 1.0f) {
						if (hasCompletedSprite) {
							progressCompletedSprites[i].gameObject.SetActive(true);
						}
					} else {
						if (hasCompletedSprite) {
							progressCompletedSprites[i].gameObject.SetActive(false);
						}
						if (hasRequiredSprite) {
							progressRequiredSprites[i].gameObject.SetActive(true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Progress is a 0..1 fraction mapped to the fill sprite's right anchor, with values above
		/// 1 capped; for example, 1.3 fills the bar completely.
		/// </summary>
		public void SetCurrentAchievementProgress(float progress) {
			if (progressFillSprite != null) {
				progressFillSprite.rightAnchor.relative = System.Math.Min(progress, 1.0f);
				progressFillSprite.UpdateAnchors();
			}
		}

		/// <summary>
		/// Callback for RequestProductEntry. Every product record of every entry is added to the
		/// reward window, and the cell is shown again only after a successful, non-empty response.
		/// </summary>
		public void OnRewardReceived(GetProductEntryResponseVO productResponse, bool success) {
			if (rewards == null || !success || productResponse == null || productResponse.items == null) {
				return;
			}
			foreach (ProductEntryVO item in productResponse.items) {
				foreach (ProductRecordVO product in item.product_records) {
					rewards.AddRewardProcuct(product.id, product.quantity);
				}
			}
			rewards.rewardCellFixed.gameObject.SetActive(true);
		}

		public void SetProgressVisible(bool visible) {
			if (progressRoot != null) {
				progressRoot.SetActive(visible);
			}
		}

		/// <summary>
		/// Hides the completed sprites, the finished marker and the claim indicator. The required
		/// sprites, labels and claim button are left as they are.
		/// </summary>
		public void Reset() {
			foreach (UISprite sprite in progressCompletedSprites) {
				sprite.gameObject.SetActive(false);
			}
			completedGo.SetActive(false);
			canClaimIndicator.SetActive(false);
		}
	}
}
