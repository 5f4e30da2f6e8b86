/*
 * Drives the custom-battle screen. Once config is ready it disables the start button and requests
 * the friend list, then builds a list that puts AI practice opponents ahead of real friends.
 * Clicking a friend records the opponent, clears the chosen map and fills the map list with
 * missions for that opponent type. Clicking a map records the mission. Every selection change
 * re-checks readiness, which both toggles the start button and hands the selection to the
 * create-battle button view.
 */
using System.Linq;
using System.Collections.Generic;

namespace RalveZa
{
	public class BattleCreationMediator : ListenerMediator
	{
		[Inject]
		public BattleCreationView view { get; set; }

		[Inject]
		public IFriendsService friendService { get; set; }

		[Inject]
		public INavigationService navigationService { get; set; }

		[Inject]
		public IMissionDataProvider missionData { get; set; }

		[Inject]
		public ISparkProfileDataProvider sparkProfileData { get; set; }

		[Inject]
		public FacebookLoginStateChangedSignal facebookLoginStateChangedSignal { get; set; }

		/// <summary>
		/// Current selection; both must be non-null before a battle can be started.
		/// </summary>
		FriendVO selectedFriend;
		MissionVO selectedMission;
		/// <summary>
		/// True when selectedFriend came from sparkFriends; it picks practice missions and is
		/// passed on to the create-battle button.
		/// </summary>
		bool isOpponentAi;

		/// <summary>
		/// AI opponents built from spark profiles, kept so that a clicked friend can be recognised
		/// as AI by membership.
		/// </summary>
		List<FriendVO> sparkFriends;

		protected override void OnConfigReady()
		{
			base.OnConfigReady();

			selectedFriend = null;
			selectedMission = null;

			sparkFriends = new List<FriendVO>();

			view.SetStartActive(CheckIfBattleReady());

			friendService.RequestFriends(OnFriendsRetrieved, false);
		}

		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener(view.viewBackButtonActivationSignal, OnBackButton);
			RegisterListener(facebookLoginStateChangedSignal, OnFacebookLoginStateChanged);
		}

		private void OnBackButton()
		{
			navigationService.PopModalView();
		}

		private void OnFacebookLoginStateChanged()
		{
		}

		private void InitFriendsListView(List<FriendVO> actualFriends)
		{
			//Wipe current selection
			selectedFriend = null;
			selectedMission = null;
			view.SetStartActive(CheckIfBattleReady());

			// Only profiles shown in friends lists that own at least one practice-mode mission
			// become opponents, so an AI with no practice maps is never offered.
			sparkFriends = sparkProfileData.GetListData()
				.Where(sf => sf.displaysInFriendsList)
				.Where(sf => missionData.Filter(MissionVO.PRACTICE_MODE_META_KEY, sf.id).Count > 0)
				.Select(p => p.CreateFriendVO()).ToList();

			var friends = new List<FriendVO>(sparkFriends);
			friends.AddRange(actualFriends);

			view.friendsListView.Init(friends);

			view.friendsListView.listViewDataSource.OnListViewClicked = OnFriendClicked;
		}

		private void OnFriendsRetrieved(List<FriendVO> friends, bool success)
		{
			// On failure the friend list is left unbuilt and the start button stays disabled.
			if (!success)
			{
				return;
			}

			InitFriendsListView(friends);
		}

		private void InitMapListView(List<MissionVO> missions)
		{
			view.mapsListView.Init(missions);
			view.mapsListView.listViewDataSource.OnCellClickedInputData = OnMapClicked;
		}

		private void OnFriendClicked(FriendVO friend)
		{
			selectedFriend = friend;
			// The map list is rebuilt for the new opponent, so any earlier mission no longer
			// applies.
			selectedMission = null;
			view.SetStartActive(CheckIfBattleReady());

			var gameType = MissionVO.PVP_MATCH_META_KEY;

			string ownerId = null;

			isOpponentAi = sparkFriends.Contains(friend);

			if (isOpponentAi)
			{
				gameType = MissionVO.PRACTICE_MODE_META_KEY;
				ownerId = friend.turbo_user_id;
			}

			// Real friends get PVP missions with a null owner; AI opponents get practice missions
			// owned by their id.
			var missions = missionData.Filter(gameType, ownerId);
			InitMapListView(missions);
		}

		private void OnMapClicked(MissionVO mission)
		{
			selectedMission = mission;
			view.SetStartActive(CheckIfBattleReady());
		}

		private bool CheckIfBattleReady()
		{
			// Besides returning readiness, this pushes the selection into the create-battle button
			// only when both parts are chosen, so the button never holds a partial selection.
			bool isActive = selectedFriend != null && selectedMission != null;

			if (isActive)
			{
				view.createBattleButtonView.Init(selectedMission, selectedFriend, isOpponentAi);
			}

			return isActive;
		}

	}
}
