/*
 * Spawns a particle effect on a unit. The unit's game object is fetched from the unit game object
 * service, and its UnitView component is asked to spawn the effect named by the prefab path
 * parameter.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
	[ TriggerActionAttribute ( "PlayParticleEffectOnUnitTriggerAction", "Play particle effect on unit", "Unit", "Play particle effect on unit.", "    Play particle effect ({0}) on unit ({1})." ) ]
	public class PlayParticleEffectOnUnitTriggerAction : TriggerAction
	{
		public PlayParticleEffectOnUnitTriggerAction() :
			base() { }
		
		[Inject] public IGameObjectService<UnitModel> unitGameObjectService { get; set; }

		[ TriggerParam ( 0, "Effect Prefab" ) ] private string effectPath { get { return GetParamValue <string> ( 0 ); } }
		
		[ TriggerParam ( 1, "Unit" ) ] private UnitModel unit { get { return GetParamValue <UnitModel> ( 1 ); } }
		
		public override IEnumerator Execute()
		{
			unitGameObjectService.GetGameObject ( unit, false ).GetComponent<UnitView>().SpawnParticlesOnUnit ( effectPath );
			yield break;
		}
	}
}
