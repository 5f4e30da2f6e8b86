/*
 * Shows a unit's armor charge count on its health bar. Init reads the starting count from the unit
 * model's ArmorComponentModel. After that, the callbacks for an attack landing on a target, a new
 * turn, creation and unloading onto a target each cast the ComponentResult they receive to
 * ArmorUnitComponentResult and apply its count. Every update goes through SetArmorCharges, which
 * stores the number in armorCharges and passes it to the health bar indicator. The remaining
 * callbacks finish at once without doing anything.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
	public class ArmorComponentVisual : ComponentVisual, IPerAttackComponentVisual, ICommandComponentVisual
	{
		ArmorComponentModel armorComponentModel;
		public int armorCharges;

		public override ComponentType GetComponentType()
		{
			return ComponentType.ARMOR;
		}

		public override void Init(UnitView unitView, GameObject unitGO)
		{
			base.Init(unitView, unitGO);

			UnitModel unitModel = unitView.associatedUnit;
			armorComponentModel = unitModel.GetComponent<ArmorComponentModel>();
			// unitView.unitIndicator.healthBar must already exist here, because SetArmorCharges
			// writes to it right away.
			SetArmorCharges (armorComponentModel.armorCharges);
		}

		/*
		* IPerAttackComponentVisual
		*/
		public IEnumerator OnPostAttackPerTarget(ComponentResult componentResult)
		{
			yield break;
		}

		public IEnumerator OnPostAttackOnTarget(ComponentResult componentResult)
		{
			HandleComponentResult(componentResult);

			yield return null;
		}

		public bool OnFinalImpact(ComponentResult componentResult)
		{
			return false;
		}

		public IEnumerator OnPostAttack(ComponentResult componentResult)
		{
			yield break;
		}

		/*
	     * ICommandComponentVisual
	     */
		public IEnumerator OnPostMovePreAttack(ComponentResult componentResult)
		{
			yield break;
		}

		public IEnumerator OnPostMove(ComponentResult componentResult)
		{
			yield break;
		}

		public IEnumerator OnPreEndTurn(ComponentResult componentResult)
		{
			yield break;
		}

		public IEnumerator OnPostNewTurn(ComponentResult componentResult)
		{
			HandleComponentResult(componentResult);
			yield break;
		}

		public IEnumerator OnPostCreate(ComponentResult componentResult)
		{
			HandleComponentResult(componentResult);
			yield return null;
		}

		public IEnumerator OnPostLoad(ComponentResult componentResult)
		{
			yield break;
		}

		public IEnumerator OnPostUnloadTarget(ComponentResult componentResult)
		{
			HandleComponentResult(componentResult);
			yield return null;
		}

		public IEnumerator OnPostUnloadSource(ComponentResult componentResult)
		{
			yield break;
		}

		private void HandleComponentResult(ComponentResult componentResult)
		{
			// The cast throws InvalidCastException if a result of any other type is passed in.
			ArmorUnitComponentResult unitComponentResult = (ArmorUnitComponentResult)componentResult;
			SetArmorCharges(unitComponentResult.armorCharges);
		}

		public void SetArmorCharges (int armorCharges) 
		{
			this.armorCharges = armorCharges;
			unitView.unitIndicator.healthBar.UpdateArmorIndicators (armorCharges);
		}
	}
}
