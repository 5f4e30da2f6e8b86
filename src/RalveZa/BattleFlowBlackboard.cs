/*
 * Holds the mutable state shared across the battle flow states, which read and write these public
 * fields through their data reference, so a value set by one state is seen by the next.
 */
using UnityEngine;

namespace RalveZa
{
    /**
    * Container for this state machine's blackboard data
    */
    public class BattleFlowBlackboard
    {
        public bool isGameOver;
        public MatchModel currentMatch;
        public MatchStateVO matchStateVo;
        public bool showConfirm;
        public string deviceUserId;
        public string stateAfterMatchUpdate;
        public bool matchJustLoaded;
        public bool skipStartTurnCommand;
        public bool showMatchStartAnimations;
        public bool showLoadout;
        public bool enableTurnEndConfirmation;
        public bool isConfirmingEndTurn;
        public UnitDeckVO deckVO;
    }
}
