/*
 * Builds a unit model from the unit id parameter with the unit model factory and dispatches it on
 * the garage load signal, ending at once.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions {
	[TriggerActionAttribute("GarageLoadSenso", "Load Senso in Garage", "Garage",
		"Load Senso in Garage",
		"    Load Senso in Garage")]
	public class GarageLoadSensoTriggerAction : TriggerAction {

		#pragma warning disable 0649
		[Inject] public GarageLoadSensoSignal garageLoadSensoSignal { get; set; }
		[Inject] public IUnitModelFactory unitModelFactory { get; set; }

		private string unitId {
			[TriggerParam(0, "Senso Unit")] 
			get { return GetParamValue<string>(0); }
		}

		public override IEnumerator Execute()
		{
			// A new model is created on every run.
			UnitModel unit = unitModelFactory.CreateUnitModel(unitId);
			garageLoadSensoSignal.Dispatch(unit);
			yield break;
		}
	}
}
