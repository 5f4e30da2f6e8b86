/*
 * Once config is ready, queries the matchmaker queues and initialises the quick-match button with
 * an empty queue name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
	public class MatchMakerButtonMediator : ListenerMediator
	{
		[Inject]
		public MatchMakerButtonView view { get; set; }

		[Inject]
		public IMatchmakerService matchmakerService { get; set; }

		protected override void OnConfigReady()
		{
			base.OnConfigReady();
			
			List<MatchmakerVO> matchmakers = matchmakerService.GetMatchmakerQueues();
			view.quickMatch.Init(string.Empty);
		}
	}
}
