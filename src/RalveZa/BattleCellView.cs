/*
 * Fills one battle-list cell from a BattleCellInfo: match type, map name, win or loss status, time
 * since the last move, nudge animation, opponent name and picture, and whether the rematch or
 * view-results button shows. Init is the single entry point, and each optional label is filled
 * only when it is assigned. The private helpers turn enum values and elapsed milliseconds into
 * localization keys. For finished matches Init reassigns the inherited cellInput, so which control
 * selects the cell depends on the match state.
 */
using System;
using UnityEngine;

namespace RalveZa
{
	/// <summary>
	/// Unity adds both required components to the GameObject when this view is added, if they are
	/// not already there.
	/// </summary>
	[RequireComponent(typeof(BasePresentableView))]
	[RequireComponent(typeof(UIWidget))]
	public class BattleCellView : CellView<BattleCellInfo>
	{
		/// <summary>
		/// LOCALIZATION KEYS
		/// </summary>
		public static string BATTLE_MENU_TYPE_MATCHMAKER = "BATTLE_MENU_TYPE_MATCHMAKER";
		public static string BATTLE_MENU_TYPE_AI = "BATTLE_MENU_TYPE_AI";
		public static string BATTLE_MENU_TYPE_FRIEND = "BATTLE_MENU_TYPE_FRIEND";
		public static string BATTLE_MENU_TYPE_RANDOM = "BATTLE_MENU_TYPE_RANDOM";
		public static string BATTLE_MENU_STATUS_UNKNOWN = "BATTLE_MENU_STATUS_UNKNOWN";
		public static string BATTLE_MENU_STATUS_VICTORY = "BATTLE_MENU_STATUS_VICTORY";
		public static string BATTLE_MENU_STATUS_DEFEAT = "BATTLE_MENU_STATUS_DEFEAT";

		/// <summary>
		/// VIEW COMPONENTS
		/// </summary>

		// Outline
		public LocalizedLabel waitLocalizedLabel;
		public LocalizedLabel statusLocalizedLabel;
		public LocalizedLabel matchTypeLocalizedLabel;
		public LocalizedLabel mapNameLocalizedLabel;
		public UITexture mapTexture;

		// Opponent
		public PlayerProfileImageView opponentProfileImage;
		public LocalizedLabel opponentLocalizedLabel;

		// Result Menu only
		public RematchButtonView rematchButton;
		public DefaultButtonView viewResultsButton;

		// Menu Menu only
		public Animator nudgeAnimator;
		
		/// <summary>
		/// NON-VIEW COMPONENTS
		/// </summary>
		[NonSerialized]
		public string matchId;

		[Inject]
		public IFriendsService friendService { get; set; }

		[Inject]
		public IBundledTexturesLibrary bundledTextureLibrary { get; set; }

		public override void Init(BattleCellInfo info)
		{
			// matchId is stored before the empty check, and an empty id returns before any label
			// is touched, so the cell keeps whatever an earlier Init showed.
			matchId = info.matchId;

			if (string.IsNullOrEmpty(matchId))
				return;
			
			if (matchTypeLocalizedLabel != null)
				SetMatchType(info.cellType);
			
			if (mapNameLocalizedLabel != null)
				mapNameLocalizedLabel.SetLabel(info.mapName);

			// Clears any texture left from an earlier Init; nothing here loads a new one.
			if (mapTexture != null)
				mapTexture.mainTexture = null;

			if (statusLocalizedLabel != null)
				SetMatchStatus(info);

			if (waitLocalizedLabel != null)
				SetTimeSinceLastMove(info.dateUpdated);

			// A positive nudgeTimeLeft starts the nudge animation at speed 60; zero or a negative
			// value leaves the animator as it was.
			if (info.nudgeTimeLeft > 0)
				SetNudged(true, 60);
			
			if (info.opponent != null)
			{
				friendService.UpdateProfilePicture(OnOpponentPicUpdated, info.opponent.photo_url, info.opponent.id, false);
				
				if (opponentLocalizedLabel != null)
					opponentLocalizedLabel.localizedText = info.opponent.name;
			}
			
			if (info.isCompleted)
			{
				// View results
				rematchButton.gameObject.SetActive(false);
				viewResultsButton.gameObject.SetActive(true);
				cellInput = viewResultsButton.GetComponent<InputDetectable>();
			}

			// This block runs after the completed block, so a match that is both completed and
			// archived ends with the rematch button shown and no cellInput. CellView<T> only
			// subscribes to the cellInput present when its Start runs.
			if (info.isArchived)
			{
				// In results archive, show rematch button
				rematchButton.Init(info.matchId);
				rematchButton.gameObject.SetActive(true);
				viewResultsButton.gameObject.SetActive(false);
				cellInput = null;
			}
		}

		private void SetMatchType(BattleCellType cellType)
		{
			if (cellType == BattleCellType.BattleCellAI)
				matchTypeLocalizedLabel.SetLabel(BATTLE_MENU_TYPE_AI);
			else if (cellType == BattleCellType.BattleCellMatchmaking)
				matchTypeLocalizedLabel.SetLabel(BATTLE_MENU_TYPE_MATCHMAKER);
			else if (cellType == BattleCellType.BattleCellFriends)
				matchTypeLocalizedLabel.SetLabel(BATTLE_MENU_TYPE_FRIEND);
			else
				matchTypeLocalizedLabel.SetLabel(BATTLE_MENU_TYPE_RANDOM);
		}
		
		private void SetMatchStatus(BattleCellInfo info)
		{
			// A match that is not archived shows the unknown status in the Pressed colour;
			// archived matches show victory in Default or defeat in Disabled.
			if (!info.isArchived)
			{
				// Still current
				statusLocalizedLabel.SetLabel(BATTLE_MENU_STATUS_UNKNOWN);
				statusLocalizedLabel.GetComponent<SwatchLibraryWidgetColors>().SetActiveColor(ColorID.Pressed, true);
			}
			else if (info.isWinner)
			{
				statusLocalizedLabel.SetLabel(BATTLE_MENU_STATUS_VICTORY);
				statusLocalizedLabel.GetComponent<SwatchLibraryWidgetColors>().SetActiveColor(ColorID.Default, true);
			}
			else
			{
				statusLocalizedLabel.SetLabel(BATTLE_MENU_STATUS_DEFEAT);
				statusLocalizedLabel.GetComponent<SwatchLibraryWidgetColors>().SetActiveColor(ColorID.Disabled, true);
			}
		}
		
		void OnOpponentPicUpdated(Texture2D texture)
		{
			opponentProfileImage.SetProfileImage(texture, true);
		}
		
		/// <summary>
		/// Picks the largest unit that the elapsed time strictly exceeds and returns the whole
		/// count in param. Example: 90,000,000 ms is over 86,400,000, so DAYS with 1; exactly
		/// 86,400,000 is not over, so HOURS with 24; anything up to 60,000 ms, negatives included,
		/// gives MINUTES with 1.
		/// </summary>
		string CreateDurationKey(long millis, out long param)
		{
			// Default
			param = 1;
			string key = "BATTLES_WAITING_MINUTES";
			
			// Days?
			long millisPerDay = (24 * 60 * 60 * 1000);
			if (millis > millisPerDay)
			{
				param = millis / millisPerDay;
				key = "BATTLES_WAITING_DAYS";
				return key;
			}
			
			// Hours?
			long millisPerHour = (60 * 60 * 1000);
			if (millis > millisPerHour)
			{
				param = millis / millisPerHour;
				key = "BATTLES_WAITING_HOURS";
				return key;
			}

			// Minutes?
			long millisPerMinute =  60 * 1000;
			if (millis > millisPerMinute)
			{
				param = millis / millisPerMinute;
				key = "BATTLES_WAITING_MINUTES";
				return key;
			}
			
			// < 1 min
			key = "BATTLES_WAITING_MINUTES";
			return key;
		}

		private void SetTimeSinceLastMove(long dateUpdated)
		{
			long currentTime = DateTimeUtil.GetMillisecondsSinceEpoch();
			// dateUpdated is taken as milliseconds since the epoch, the same scale as currentTime.
			long diffInMillis = currentTime - dateUpdated;
			
			long param;
			string key = CreateDurationKey(diffInMillis, out param);
			waitLocalizedLabel.SetLabel(key, new object[]{param.ToString()});
		}

		public void SetNudged(bool nudged, float speed = 1f)
		{
			if (nudged && nudgeAnimator != null)
			{
				nudgeAnimator.enabled = true;
				nudgeAnimator.speed = speed;
			}
		}
	}
}
