/*
 * Declares StrangeIoC signals for creating, loading and acknowledging matches and for the
 * campaign, plus the payload used by CreateMatchSignal. Several of them pass a single string.
 * Others pass a CreateMatchSignalParam, a CampaignMissionNodeView or nothing.
 */
using strange.extensions.signal.impl;

namespace RalveZa {

	/// <summary>
	/// Bundles a mission, an opponent and the isOpponentAi flag. The fields are public and nothing
	/// is checked, so opponent may be null or changed after construction.
	/// </summary>
	public class CreateMatchSignalParam {
		public MissionVO mission;
		public FriendVO opponent;
		public bool isOpponentAi;

		public CreateMatchSignalParam (MissionVO mission, FriendVO opponent, bool isOpponentAi) {
			this.mission = mission;
			this.opponent = opponent;
			this.isOpponentAi = isOpponentAi;
		}
	}

    public class LoadQuickMatchSignal : Signal<string> {
        public LoadQuickMatchSignal () {

        }
    }

    public class RematchMatchSignal : Signal<string> {

        public RematchMatchSignal () {

        }
    }

    public class CreateMatchSignal : Signal<CreateMatchSignalParam> {

        public CreateMatchSignal () {

        }
    }

    public class AcknowledgeMatchSignal : Signal<string> {

        public AcknowledgeMatchSignal () {

        }
    }

    public class ShowMultiplayerBattleSignal : Signal {
        public ShowMultiplayerBattleSignal () {

        }
    }

    //CampaignSignals
    public class EnterCampaignMatchSignal : Signal<string> {

    }

    public class CampaignNodeSelectedSignal : Signal<CampaignMissionNodeView> {

    }
}
