/*
 * Defines the signal that carries the inputs for match-state setup; the setup commands read the
 * match, the saved state record and the new-match flag from this object.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
	public class InitMatchStateSignal : Signal<MatchStateInitParams>
	{
	}

	public class MatchStateInitParams
	{
		public MatchModel match { get; private set; }
		public string userId { get; private set; }
		public MatchStateVO matchStateVo;
		public bool isNewMatch;

		public MatchStateInitParams(MatchModel match, string userId = null, MatchStateVO matchStateVo = null)
		{
			this.match = match;
			this.userId = userId;
			this.matchStateVo = matchStateVo;
		}
	}
}
