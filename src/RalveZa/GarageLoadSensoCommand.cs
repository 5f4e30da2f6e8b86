/*
 * Shows the injected unit in the garage background scene, with its selected or default skin.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
	public class GarageLoadSensoCommand : Command
	{
		[Inject]
		public UnitModel paramUnit { get; set; }
		
		public override void Execute()
		{
			BackgroundScenes.sensoGarage.SetUnit(paramUnit, paramUnit.selectedOrDefaultSkin);
		}
	}
}
