/*
 * Equips a skin only by dispatching the unit-equipped signal with the skin id and a false flag;
 * the rest is left to that signal's listeners.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
	public class EquipUnitCommand : Command
	{
		public EquipUnitCommand(){}

		[Inject]
		public string paramSkinId { get; set; }

		[Inject]
		public IUnitInventoryService unitInventoryService { get; set; }

		[Inject]
		public UnitEquippedSignal unitEquippedSignal { get; set; }

		public override void Execute() {
			unitEquippedSignal.Dispatch(paramSkinId, false);
		}
	}
}
