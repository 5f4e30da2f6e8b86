/*
 * Fills the info bar's player profile view from the user model and keeps it current through level,
 * XP, profile-refresh and cred signals. A profile click dispatches the user's id. XP progress is
 * worked out from the experience table as a fraction of the span between the current level's start
 * and the next level's XP. When that fraction reaches 1, the next level's span is used as well.
 * The bar is switched to its max-level state at the top level, or when progress rolls into it.
 */
using UnityEngine;

namespace RalveZa
{
	public class InfoBarPlayerProfileMediator : ListenerMediator
	{
		[Inject]
		public InfoBarPlayerProfileView view { get; set; }
		[Inject]
		public IUserModel userModel { get; set; }
		[Inject]
		public IFriendsService friendsService { get; set; }
		[Inject]
		public IExperienceDataProvider experienceData { get; set; }

		[Inject]
		public UpdateLevelProgressSignal updateLevelProgressSignal { get; set; }
		[Inject]
		public UpdateExperienceProgressSignal updateExperienceProgressSignal { get; set; }

		[Inject]
		public UpdateInfoBarPlayerProfileSignal updateInfoBarPlayerProfileSignal { get; set; }
		[Inject]
		public UpdateInfoBarPlayerDetailsSignal updateInfoBarPlayerDetailsSignal { get; set; }

		[Inject]
		public CredChangeNotificationSignal credChangeNotificationSignal {get; set;}

		public InfoBarPlayerProfileMediator ()
		{
		}

		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener(updateLevelProgressSignal, UpdateLevel);
			RegisterListener(updateExperienceProgressSignal, UpdateExperienceProgress);
			RegisterListener(updateInfoBarPlayerProfileSignal, OnUpdateInfoBarPlayerProfile);
			// Cred updates are only listened to while the view is enabled.
			RegisterListener(credChangeNotificationSignal, OnCredUpdated, ListenerMediationEvent.ON_ENABLE, ListenerMediationEvent.ON_DISABLE);

			RegisterListener(view.profileButton.onClickedSignal, OnProfileClicked);
		}

		/// <summary>
		/// Fills the view once as soon as the mediator registers, before any update signal arrives.
		/// </summary>
		public override void OnRegister()
		{
			base.OnRegister();
			UpdateInfoBarPlayerProfile();
		}

		protected override void OnConfigReady()
		{
			base.OnConfigReady();
		}

		private void OnProfileClicked(BasicButtonView button)
		{
			updateInfoBarPlayerDetailsSignal.Dispatch(userModel.id);
		}

		/// <summary>
		/// The name is written first, then level, XP bar and cred, all read from the user model.
		/// </summary>
		private void UpdateInfoBarPlayerProfile()
		{
			view.playerNameLabel.localizedText = userModel.username;

			UpdateLevel(userModel.level);
			UpdateExperienceProgress(userModel.xp);

			view.UpdateCred(userModel.cred);
		}

		private void UpdateLevel(long newVisualLevel)
		{
			view.UpdateLevel(newVisualLevel);
		}

		/// <summary>
		/// Example: if level 3 starts at 100 XP, the next level needs 200 and the user has 150,
		/// then progress is 0.5, the visual XP is 50 of 100, and the next-level progress stays -1.
		/// </summary>
		private void UpdateExperienceProgress(long newXP)
		{
			long lastLevelXP = 0;
			// Level 0 has no entry in the experience table, so its start XP is taken as 0.
			if (userModel.level != 0)
			{
				lastLevelXP = experienceData[userModel.level.ToString()].experience;
			}
			long currentNextLevelXP = experienceData.GetNextLevelXp(userModel.level);
			// val [0.0-1.0]
			float progressForCurrentLevel = GetProgressForCurrentLevel(userModel.level, userModel.xp, currentNextLevelXP);

			long currentVisualXP = userModel.xp - lastLevelXP;
			long currentNextVisualLevelXP = currentNextLevelXP - lastLevelXP;
			// A value of -1 marks that no rollover happened; the bar and the max-level check below
			// test for it with >= 0.
			float nextVisualLevelProgress = -1f;

			// If it rolled over, use next-level data
			if (progressForCurrentLevel >= 1.0f)
			{
				// On rollover the start and end of the following level replace the visual numbers.
				// For example, XP 230 against an end of 200 gives progress 1.3, and the XP is then
				// measured from level 4's start.
				long postLevelXP = experienceData[((userModel.level + 1)).ToString()].experience;
				long currentPostNextLevelXP = experienceData.GetNextLevelXp(userModel.level + 1);
				nextVisualLevelProgress = GetProgressForCurrentLevel(userModel.level + 1, userModel.xp, currentPostNextLevelXP);

				currentVisualXP = userModel.xp - postLevelXP;
				currentNextVisualLevelXP = currentPostNextLevelXP - postLevelXP;
			}

			// Max level wins over any progress, and so does a rollover that lands on max level;
			// otherwise the bar receives both progress values and the visual XP span.
			if (userModel.level == experienceData.maxLevel)
			{
				view.xpBar.SetMaxLevel();
			}
			else if (nextVisualLevelProgress >= 0.0f && userModel.level + 1 == experienceData.maxLevel)
			{
				view.xpBar.SetMaxLevel();
			}
			else
			{
				view.xpBar.UpdateXpProgress(progressForCurrentLevel, nextVisualLevelProgress, currentVisualXP, currentNextVisualLevelXP);
			}
		}

		private void OnUpdateInfoBarPlayerProfile()
		{
			UpdateInfoBarPlayerProfile();
		}

		private void OnProfilePictureUpdated(Texture2D texture)
		{
			view.UpdatePicture(texture);
		}

		/// <summary>
		/// The cred value is read again from the model here, not from the signal.
		/// </summary>
		private void OnCredUpdated()
		{
			view.UpdateCred(userModel.cred);
		}

		/// <summary>
		/// Gives (xp - start) / (end - start) for a level. For example, a start of 100, an end of
		/// 200 and 150 XP give 0.5.
		/// </summary>
		private float GetProgressForCurrentLevel(long level, long xp, long currentEndXp)
		{
			long lastLevelXP = 0;
			if (level != 0)
			{
				lastLevelXP = experienceData[level.ToString()].experience;
			}
			// The span and growth are both measured from the level's start, so progress is
			// relative to that level alone.
			long goalEndXP = currentEndXp - lastLevelXP;

			long growth = xp - lastLevelXP;
			// The division is done in float, so an end equal to the start gives infinity or NaN
			// instead of throwing.
			return (float)growth / goalEndXP;
		}
	}
}
