/*
 * On a button click, picks a random mission whose tags include the view's filter tag and starts a
 * match for it through the match service.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace RalveZa
{
	public class RandomMissionButtonMediator : ListenerMediator
	{
		[Inject]
		public RandomMissionButtonView view { get; set; }
		[Inject]
		public IMatchService matchService { get; set; }
		[Inject]
		public IMessageService messageService { get; set; }
		[Inject]
		public IMissionDataProvider missionData { get; set; }

		public RandomMissionButtonMediator()
		{
		}

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			// Main
			RegisterListener(view.button.onClickedSignal, OnRandomMissionClicked);
		}

		private void OnRandomMissionClicked(BasicButtonView button)
		{
			// The tag filter is read from the view at click time, and the list is rebuilt on every
			// click.
			List<MissionVO> possibleMissions = missionData.Where(m => m.tag_ids.Contains(view.missionFilterTag)).ToList();

			if (possibleMissions.Count == 0)
			{
				Logger.Warn("No missions were found in the mission data with a data tag: "+ view.missionFilterTag);
				return;
			}

			// The integer overload of UnityEngine.Random.Range excludes the maximum, so with 3
			// matches the index is 0, 1 or 2.
			MissionVO mission = possibleMissions[UnityEngine.Random.Range(0, possibleMissions.Count)];

			matchService.CreateMissionMatch(mission.id, false);
		}
	}

}
