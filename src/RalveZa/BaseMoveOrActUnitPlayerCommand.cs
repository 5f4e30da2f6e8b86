/*
 * Shared base for unit commands that move or act. It carries injected range, signal, unit-factory
 * and combat services, plus the selected unit uid and path uids that InitMovement sets; the attack
 * command reads that uid in Execute.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public abstract class BaseMoveOrActUnitPlayerCommand : BasePlayerCommand
	{
		[Inject]
		public ISwfUnitRangeGenerator unitRangeGenerator { get; set; }

		[Inject]
		public UnitFinishedAllMovesSignal unitFinishedAllMovesSignal { get; set; }

		[Inject]
		public IUnitModelFactory unitModelFactory { get; set; }

		[Inject]
		public ICombatCalculations combatCalculations { get; set; }

		public int selectedUnitUid { get; private set; }
		public List<int> pathUids { get; set; }

		protected BaseMoveOrActUnitPlayerCommand()
		{
		}

		public void InitMovement(int unit, List<int> path)
		{
			selectedUnitUid = unit;
			pathUids = path;
		}
	}
}
