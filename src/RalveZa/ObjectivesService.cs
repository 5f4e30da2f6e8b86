/*
 * Awards progression stars for mission objectives after PVE matches. HandleMatchCompletion reports
 * a tracking event for each objective the player has not completed and whose in-match state is
 * valid. The server's returned events are filtered to known objectives. Each one not yet completed
 * locally triggers a star grant and is recorded as completed.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class ObjectivesService : IObjectivesService
	{
		public const string PROGRESSION_STAR_ITEM_ID = "progression_star_1";
		public const string PROGRESSION_STAR_TAG = "progression_star";

		[Inject]
		public INetworkService networkService { get; set; }
		[Inject]
		public IMessageService messageService { get; set; }
		[Inject]
		public IUserModel userModel { get; set; }
		[Inject]
		public IInventoryService inventoryService { get; set; }
		[Inject]
		public IMissionDataProvider missionData { get; set; }
		[Inject]
		public IMissionObjectiveDataProvider objectiveData { get; set; }
		[Inject]
		public IMatchSettingsDataProvider matchSettingsData { get; set; }

		[PostConstruct]
		private void PostConstruct()
		{
			//Register for any objective events
			RegisterListeners();
		}

		private void RegisterListeners()
		{
		}

		public void HandleMatchCompletion(MatchModel matchModel)
		{
			//Before we handle objectives, check if this is a PVE match.  We don't need to worry about objectives in PVP, and it's possible for them to lose
			//their mission objective progress after a pvp match.
			if(matchModel.type != MatchType.PVE)
			{
				return;
			}

			// The match template id names the mission; the mission itself is only checked for
			// existence here.
			string missionId = matchModel.vo.match_template_id;
			if (missionId == null)
			{
				Logger.Error("PVE match with empty template_id");
				return;
			}
			MissionVO mission = missionData[missionId];
			if (mission == null)
			{
				Logger.Error("HandleMatchCompletion : Could not find associated mission");
				return;
			}
			List<string> missionObjectiveIds = matchModel.settings.objectiveIds;
			if (missionObjectiveIds == null)
			{
				Logger.Error("HandleMatchCompletion : Could not find any mission objectives");
				return;
			}
			foreach (string missionObjectiveId in missionObjectiveIds)
			{
				// Objectives already completed are skipped, so no event is sent for them again.
				if (!userModel.HasCompletedObjective(missionObjectiveId))
				{
					PlayerStateModel playerState = matchModel.state.playerStates.GetPlayerState(userModel.id);
					// The player's state is looked up by the local user id, and the objective
					// state by matching objective id.
					ObjectiveStateModel objectiveState = playerState.objectiveStates.Find(state => state.objectiveId == missionObjectiveId);
					
					if (objectiveState.state == ObjectiveState.VALID)
					{
						//Send an event to the server for the corresponding objective id
						TrackEvent(missionObjectiveId);
					}
				}
			}
		}

		private List<EventVO> FilterForObjectiveEvents(List<EventVO> events)
		{
			List<EventVO> objectiveEvents = new List<EventVO>();
			foreach (EventVO evt in events)
			{
				// Only events whose id is also an objective id in the objective data are kept; an
				// empty input gives an empty list.
				if (objectiveData.ContainsKey(evt.event_id))
				{
					objectiveEvents.Add(evt);
				}
			}
			return objectiveEvents;
		}

		private void OnEventsTracked(List<EventVO> events)
		{
			List<EventVO> objectiveEvents = FilterForObjectiveEvents(events);
			foreach (EventVO evt in objectiveEvents)
			{
				if (!userModel.HasCompletedObjective(evt.event_id))
				{
					//Award a star(item) to the player.
					RequestAwardStars(objectiveData[evt.event_id].star_quantity);
					// The objective is marked completed as soon as the grant request is sent,
					// without waiting for its reply. A second event for it in the same list
					// therefore grants nothing.
					userModel.AddCompletedObjective(evt.event_id);
				}
			}
		}

		private void RequestAwardStars(int quantity)
		{
			// Requests the given quantity of the progression star item. On success the returned
			// items go into the inventory cache; on failure an error message is shown.
			CreateItemRequestVO request = new CreateItemRequestVO(
				new List<string> {PROGRESSION_STAR_ITEM_ID}, 
				quantity, 
				string.Empty, 
				PROGRESSION_STAR_ITEM_ID);
			
			request.onSuccess = (response) =>
			{
				inventoryService.AddItemsToCache(response.items);
			};
			request.onFailure = (response) =>
			{
				messageService.ShowError("Could not complete network call: " + response.error, true);
			};
			networkService.ExecuteRequest(request);
		}

		public void TrackEvent(string eventId)
		{
			TrackEventRequestVO request = new TrackEventRequestVO();
			// Each call reports a single occurrence of the event.
			request.AddEvent(eventId, 1);
			request.onSuccess = (responseVO) =>
			{
				// An empty or missing event list in the reply ends handling without awarding
				// anything.
				if (responseVO.events == null || responseVO.events.Count == 0) return;
				//Notify the objective service that we have events that were updated.
				OnEventsTracked(responseVO.events);
			};
			request.onFailure = (responseVO) =>
			{
				string msg = responseVO.return_info != null ? responseVO.return_info : responseVO.error;
				messageService.ShowError(msg, true);
			};
			networkService.ExecuteRequest(request);
		}
	}
}
