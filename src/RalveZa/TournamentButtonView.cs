/*
 * Inspector references the tournament button mediator toggles, plus the leaderboard key it looks
 * up.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class TournamentButtonView : View
	{
		public BasicButtonView button;
		
		public GameObject contents; // Whole object holding all tournaments elements
		public GameObject imminentGo;
		public GameObject ongoingGo;
		
		public TimerView timer;
		
		public string leaderboardType = "casual";
	}
}
