/*
 * Trigger action that refreshes every indicator on one unit. It builds an operation from the
 * indicators service, using the unit's current hp, and runs it through the operation executor.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("UpdateUnitIndicatorTriggerAction", "UpdateUnitIndicatorTriggerAction", "Unit", "UpdateUnitIndicatorTriggerAction.", "    Update unit indicator on unit ({0}).")]
    public class UpdateUnitIndicatorTriggerAction : TriggerAction
    {
        [Inject]
        public IOperationExecutor operationExecutor { get; set; }
        [Inject]
        public IUnitIndicatorsService unitIndicatorsService { get; set; }


        [TriggerParam(0, "Unit")]
        private UnitModel targetUnit
        {
            get { return GetParamValue<UnitModel>(0); }
        }

        public override IEnumerator Execute()
        {
            // A null unit skips the update, and the action still ends normally.
            if (targetUnit != null)
            {
                // hp is read at the moment the operation is built.
                operationExecutor.Execute(unitIndicatorsService.UpdateAllIndicatorsForUnit(targetUnit, targetUnit.hp));
            }

            yield break;
        }
    }
}
