/*
 * Shows the laser multiplier readout for a player's HQ. SetMultiplierState finds the HQ building,
 * caches its laser component, picks the damage threshold for the current charge count, fills
 * whichever labels are assigned, and then shows or hides the whole group. It also computes the
 * tooltip text and stores it, so a click that reaches ShowMultiplierToolTip through the input
 * signal subscribed in OnEnable shows the text from the last successful call. OnDisable
 * unsubscribes and drops the cached component, so the next SetMultiplierState call looks it up
 * again.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using RalveZa;

namespace RalveZa
{
    public class HudLaserMultiplierView : View
    {
        public GameObject multiplierGo;

        public LocalizedLabel multiplierTitleLabel;

        public LocalizedLabel multiplierLabel;

        public LocalizedLabel multiplierXLabel;

        public LocalizedLabel damageLabel;

        public LocalizedLabel damageOnlyLabel;

        public InputDetectable multiplierInfoInputDetectable;

        public ToolTipView multiplierToolTip;

        private string currentMultiplierToolTipText;

        /// <summary>
        /// Cached on the first successful lookup in SetMultiplierState and cleared in OnDisable;
        /// while it is set, later calls reuse it even if a different player is passed in.
        /// </summary>
        private SuperPowerLaserComponentModel laserComponent;

        void OnEnable()
        {
            if (multiplierInfoInputDetectable != null)
            {
                multiplierInfoInputDetectable.inputClickSignal.AddListener(ShowMultiplierToolTip);
            }
        }

        void OnDisable()
        {
            if (multiplierInfoInputDetectable != null)
            {
                multiplierInfoInputDetectable.inputClickSignal.RemoveListener(ShowMultiplierToolTip);
            }

            laserComponent = null;
        }

        public void SetActive(bool active)
        {
            multiplierGo.SetActive(active);
        }

        /// <summary>
        /// Returns the threshold applied to the labels, or null when nothing is shown. numCharges
        /// selects the threshold, while numFull only feeds the "X" label: numFull 3 gives "3X". The
        /// early null returns for a missing group, HQ or laser component leave the group's active
        /// state as it was.
        /// </summary>
        public LaserDamageThreshold SetMultiplierState(PlayerStateModel player, int numCharges, int numFull = 0)
        {
            if (multiplierGo == null)
            {
                return null;
            }

            // The HQ is found by the id "hq"; without it there is no laser to describe.
            BuildingModel building = player.buildings.Find((BuildingModel obj) => obj.id == "hq");
            if (building == null)
            {
                return null;
            }

            if (laserComponent == null)
            {
                laserComponent = building.associatedUnitBuilding.GetComponent<SuperPowerLaserComponentModel>();

                if (laserComponent == null)
                {
                    Logger.Error("No laser comp found!");
                    return null;
                }
            }

            LaserDamageThreshold laserDamageThreshold = laserComponent.GetThresholdByObjectivePoints(numCharges);

            // A threshold counts only when its cost is covered. For example, a threshold costing 5
            // with numCharges 4 falls through and hides the group.
            if (laserDamageThreshold != null && laserDamageThreshold.costPoints <= numCharges)
            {
                if (damageLabel != null)
                {
                    damageLabel.SetLabel(laserDamageThreshold.laserName, laserDamageThreshold.damage.ToString());
                }

                if (damageOnlyLabel != null)
                {
                    damageOnlyLabel.SetLabel(laserDamageThreshold.damage.ToString());
                }

                if (multiplierTitleLabel != null)
                {
                    // An empty laser name blanks the text directly instead of passing an empty key
                    // to SetLabel.
                    if (string.IsNullOrEmpty(laserDamageThreshold.laserName))
                    {
                        multiplierTitleLabel.label.text = string.Empty;
                    }
                    else
                    {
                        multiplierTitleLabel.SetLabel(laserDamageThreshold.laserName);
                    }
                }

                if (multiplierXLabel != null)
                {
                    multiplierXLabel.SetLabel(numFull.ToString() + "X");
                }

                if (multiplierLabel != null)
                {
                    // With no visual id the label gets a single space rather than an empty string.
                    if (string.IsNullOrEmpty(laserDamageThreshold.visualId))
                    {
                        multiplierLabel.SetLabel(" ");
                    }
                    else
                    {
                        multiplierLabel.SetLabel(laserDamageThreshold.visualId);
                    }
                }

                // Stored for ShowMultiplierToolTip; when a later call hides the group, the
                // previous threshold's text is kept.
                currentMultiplierToolTipText = Localization.Format("MULTIPLIER_TEXT", laserDamageThreshold.damage);
                multiplierGo.SetActive(true);

                return laserDamageThreshold;
            }

            // Reached when no threshold is found or its cost exceeds the available charges.
            multiplierGo.SetActive(false);
            return null;
        }

        public void ShowMultiplierToolTip(InputDetectable input)
        {
            multiplierToolTip.PlayToolTip("MULTIPLIER_TITLE", currentMultiplierToolTipText);
        }
    }
}
