/*
 * Builds the ability rows for a unit's info screen from the unit's components. Only the first
 * attack component is used: it gives either an attack row or an attack-or-wait row depending on
 * canMoveAndAct, plus an area-attack row when its attack is AOE. An unload component adds a load
 * row whose label receives the transport capacity. Rows are spawned from the given pool under the
 * given parent and returned in that order, and despawning them is left to the caller.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    public static class UnitInfoAbilityUtility
    {
        public static List<UnitInfoAbilityCellView> InstantiateAbilityCells(UnitModel unit, UnitInfoAbilityCellView abilityCellPrefab, SpawnPool spawnPool, Transform spawnParent)
        {
            List<UnitInfoAbilityCellView> result = new List<UnitInfoAbilityCellView>();

            List<AttackComponentModel> attackComponents = unit.GetAttackComponents();
            // A unit with no attack components gets no attack rows at all.
            AttackComponentModel attackComponent = attackComponents.Count > 0 ? attackComponents[0] : null;
            if (attackComponent != null)
            {
                if (attackComponent.canMoveAndAct)
                {
                    UnitInfoAbilityCellView attackAbility = InstantiateCell(abilityCellPrefab, spawnPool, spawnParent);
                    attackAbility.UpdateValues("icon_attack", "UNIT_INFO_ABILITY_ATTACK");
                    result.Add(attackAbility);
                }
                else
                {
                    UnitInfoAbilityCellView attackAbility = InstantiateCell(abilityCellPrefab, spawnPool, spawnParent);
                    attackAbility.UpdateValues("icon_attack_or_wait", "UNIT_INFO_ABILITY_ATTACK_OR_WAIT");
                    result.Add(attackAbility);
                }

                if (attackComponent.IsAoeAttack())
                {
                    UnitInfoAbilityCellView aoeAbility = InstantiateCell(abilityCellPrefab, spawnPool, spawnParent);
                    aoeAbility.UpdateValues("icon_attack_aoe", "UNIT_INFO_ABILITY_AOE");
                    result.Add(aoeAbility);
                }
            }

            UnloadComponentModel unloadComponent = unit.GetComponent<UnloadComponentModel>();
            if (unloadComponent != null)
            {
                UnitInfoAbilityCellView unloadAbility = InstantiateCell(abilityCellPrefab, spawnPool, spawnParent);
                // transportMax is passed as the label's format parameter.
                unloadAbility.UpdateValues("icon_load_slots", "UNIT_INFO_ABILITY_LOAD", unloadComponent.transportMax);
                result.Add(unloadAbility);
            }

            return result;
        }

        private static UnitInfoAbilityCellView InstantiateCell(UnitInfoAbilityCellView abilityCellPrefab, SpawnPool spawnPool, Transform spawnParent)
        {
            GameObject go = spawnPool.Spawn(abilityCellPrefab.transform, spawnParent.transform).gameObject;
            // Set to the parent's origin so that every cell starts at the same local position.
            go.transform.localPosition = Vector3.zero;
            return go.GetComponent<UnitInfoAbilityCellView>();
        }
    }
}
