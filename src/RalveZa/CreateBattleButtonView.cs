/*
 * Button view that stores the selected mission, opponent and AI flag, written by Init, for
 * CreateBattleButtonMediator to send when clicked.
 */
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class CreateBattleButtonView : View
	{
		public DefaultButtonView buttonView;
		public InputDetectable buttonInput;

		public MissionVO mission;
		public FriendVO opponent;

		public bool isOpponentAi;

		public void Init(MissionVO mission, FriendVO opponent, bool isOpponentAi)
		{
			this.mission = mission;
			this.opponent = opponent;
			this.isOpponentAi = isOpponentAi;
		}
	}
}
