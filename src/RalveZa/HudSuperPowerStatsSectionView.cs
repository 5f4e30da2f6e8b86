/*
 * Shows the stat cells for a super power, either as plain values or as a current-versus-next-level
 * comparison. SetSuper first hides every child of the grid and refreshes the tooltip keys. It then
 * turns on and fills only the two cells that match the concrete type of the super. At the end it
 * asks the grid to lay out again, so only the active cells take up space.
 */
using strange.extensions.mediation.impl;
using System.Linq;
using UnityEngine;
namespace RalveZa
{
    public class HudSuperPowerStatsSectionView : View
    {
        public UIGrid statGrid;
        public HudUnitInfoStatCellView teleportRangeCell;
        public HudUnitInfoStatCellView teleportDamageCell;
        public HudUnitInfoStatCellView meteorDamageCell;
        public HudUnitInfoStatCellView meteorBuildingDamageCell;

        /// <summary>
        /// A null nextLevel gives plain values. Otherwise nextLevel must be the same concrete type
        /// as super, because the result of the `as` cast below is used without a null check.
        /// </summary>
        public void SetSuper(SuperPowerComponentVO super, SuperPowerComponentVO nextLevel = null)
        {
            // Every cell is hidden first, so a super that is neither teleport nor bomb ends with
            // an empty grid.
            HideAllCells();
            SetToolTipData();

            if (super is SuperPowerTeleportComponentVO)
            {
                SuperPowerTeleportComponentVO teleport = super as SuperPowerTeleportComponentVO;

                teleportRangeCell.gameObject.SetActive(true);
                teleportDamageCell.gameObject.SetActive(true);

                if (nextLevel == null)
                {
                    // Only the last entry of teleport_range is shown; for example, a range list of
                    // 3, 4, 5 displays "5". Last() throws if the list is empty.
                    teleportRangeCell.SetValuesSimple(teleport.teleport_range.Last().ToString(), false);
                    teleportDamageCell.SetValuesSimple(teleport.damage_modifier.ToString(), false);
                }
                else
                {
                    SuperPowerTeleportComponentVO nextTeleport = nextLevel as SuperPowerTeleportComponentVO;
                    
                    // The diff is always coloured Positive, whichever way the value changes
                    // between levels.
                    teleportRangeCell.SetValuesDiff(teleport.teleport_range.Last().ToString(), nextTeleport.teleport_range.Last().ToString(), ColorID.Positive);
                    teleportDamageCell.SetValuesDiff(teleport.damage_modifier.ToString(), nextTeleport.damage_modifier.ToString(), ColorID.Positive);
                }
            }
            else if(super is SuperPowerBombComponentVO)
            {
                SuperPowerBombComponentVO bomb = super as SuperPowerBombComponentVO;
                meteorDamageCell.gameObject.SetActive(true);
                meteorBuildingDamageCell.gameObject.SetActive(true);

                if (nextLevel == null)
                {
                    meteorDamageCell.SetValuesSimple(bomb.damage.ToString(), false);
                    meteorBuildingDamageCell.SetValuesSimple(bomb.damage_building.ToString(), false);
                }
                else
                {
                    SuperPowerBombComponentVO nextBomb = nextLevel as SuperPowerBombComponentVO;

                    meteorDamageCell.SetValuesDiff(bomb.damage.ToString(), nextBomb.damage.ToString(), ColorID.Positive);
                    meteorBuildingDamageCell.SetValuesDiff(bomb.damage_building.ToString(), nextBomb.damage_building.ToString(), ColorID.Positive);
                }
            }

            // The grid has to lay out again because the set of active cells has just changed.
            statGrid.repositionNow = true;
        }

        void SetToolTipData()
        {
            teleportRangeCell.SetToolTipInfo("TELEPORT_RANGE");
            teleportDamageCell.SetToolTipInfo("TELEPORT_DAMAGE");
            meteorDamageCell.SetToolTipInfo("METEOR_DAMAGE");
            meteorBuildingDamageCell.SetToolTipInfo("METEOR_BUILDING_DAMAGE");
        }

        void HideAllCells()
        {
            // This deactivates every child of the grid, including any child that is not one of the
            // four cell fields.
            foreach (Transform child in statGrid.transform.GetChildren())
            {
                child.gameObject.SetActive(false);
            }
        }
    }
}
