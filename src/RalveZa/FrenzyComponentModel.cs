/*
 * Gives a unit extra move-and-attack rounds in a turn when its own attack kills a target. Each
 * turn starts with bonusActions + 1 actions left. OnPostAttack spends one, and while some remain,
 * a kill resets the unit's moves and attacks and sets inFrenzy. Moving, loading or a new turn
 * clears the flag, and the flag and remaining count are saved as JSON state.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RalveZa
{
    public class FrenzyComponentResult : ComponentResult
    {
        public override ComponentType componentType
        {
            get { return ComponentType.FRENZY; }
        }

        public bool inFrenzy;
        public FrenzyComponentResult(bool inFrenzy)
        {
            this.inFrenzy = inFrenzy;
        }
    }

    public class FrenzyComponentStateVO : ComponentStateVO
    {
        public int bonusActionsLeft;
        public bool inFrenzy;
    }

    public class FrenzyComponentModel : ComponentModel, ICommandComponentModel, ISaveLoadStateComponentModel
    {
        public FrenzyComponentModel(FrenzyComponentVO vo) : base(vo) {
            bonusActions = vo.bonus_actions;

            if (string.IsNullOrEmpty(visualId))
            {
                visualId = "default_frenzy_component";
            }

            Reset();
        }

        public int bonusActions { get; private set; }

        public int bonusActionsLeft;
        public bool inFrenzy;
        private Stack<FrenzyComponentStateVO> storedState;

        protected override ComponentStateVO GetState()
        {
            return new FrenzyComponentStateVO
            {
                inFrenzy = this.inFrenzy,
                bonusActionsLeft = this.bonusActionsLeft,
            };
        }

        public string GetStateString() {
            return JsonConvert.SerializeObject(GetState());
        }

        protected override void SetState(ComponentStateVO state)
        {
            var castedState = (FrenzyComponentStateVO) state;
            inFrenzy = castedState.inFrenzy;
            bonusActionsLeft = castedState.bonusActionsLeft;
        }

        public void SetStateString(string stateString)
        {
            SetState(JsonConvert.DeserializeObject<FrenzyComponentStateVO>(stateString));
        }

        public override ComponentResult OnSync() {
            return new FrenzyComponentResult(inFrenzy);
        }

        public ComponentResult OnPostAttack(AttackUnitPlayerCommand command, AttackUnitCommandResult result) {
            // Spends one action, never going below 0, and clears the flag before looking for a new
            // kill.
            bonusActionsLeft = bonusActionsLeft > 0 ? bonusActionsLeft - 1 : 0;
            inFrenzy = false;
            if (bonusActionsLeft > 0) {
				foreach (var attackUnitCommandPerAttackResult in result.attackUnitCommandPerAttackResult) {
					// Results where another unit was the attacker, such as a counter-attack, are
					// ignored.
					if (result.unit != attackUnitCommandPerAttackResult.attackerUnit) {
						continue;
					}
				
					var affectedTargets = attackUnitCommandPerAttackResult.affectedTargets;
					foreach (var affectedTarget in affectedTargets) {
						if (!affectedTarget.targetUnit.isAlive) {
							// The first dead target found is enough. Example with 1 bonus action:
							// 2 are left, a first killing attack leaves 1 and refreshes the unit,
							// and a second leaves 0, so there is no further refresh.
							inFrenzy = true;
							result.unit.resetMoves();
							result.unit.resetAttacks();
							return new FrenzyComponentResult(true);
						}
					}
				}
            }
            return new FrenzyComponentResult(false);
        }

        public ComponentResult OnPostMovePreAttack(AttackUnitPlayerCommand command)
        {
            return null;
        }

        public ComponentResult OnPostMove(WaitUnitPlayerCommand command) {
            inFrenzy = false;
            return new FrenzyComponentResult(inFrenzy);
        }

        public ComponentResult OnPreEndTurn(EndTurnPlayerCommand command) {
            return null;
        }

        public ComponentResult OnPostNewTurn(StartNewTurnPlayerCommand command) {
            Reset();
            return new FrenzyComponentResult(inFrenzy);
        }

        public ComponentResult OnPostCreate(CreateUnitPlayerCommand command) {
            return new FrenzyComponentResult(inFrenzy);
        }

        public ComponentResult OnPostLoad(LoadUnitPlayerCommand command) {
            // A loaded unit leaves frenzy, and no result is sent.
            inFrenzy = false;
            return null;
        }

        public ComponentResult OnPostUnloadTarget(UnloadUnitPlayerCommand command) {
            return new FrenzyComponentResult(inFrenzy);
        }

        public ComponentResult OnPostUnloadSource(UnloadUnitPlayerCommand command) {
            return null;
        }

        public ComponentResult OnDeath()
        {
            return null;
        }

        private void Reset()
        {
            // The extra 1 covers the normal action, so bonusActions counts only the extra ones.
            this.bonusActionsLeft = this.bonusActions + 1;
            this.inFrenzy = false;
        }
    }
}
