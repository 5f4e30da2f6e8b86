/*
 * Displays one unit stat in one of three modes: a simple label, a dash placeholder, or a
 * base-versus-aura diff. Each mode toggles the containers and the aura icon so only its own
 * container stays active. SetValuesDiff falls back to the simple mode when both values are equal.
 * Otherwise, depending on useSimpleInfoForDiff, it appends a colored suffix to the simple label or
 * fills the separate aura container.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System;
using System.Linq;

namespace RalveZa
{
    public class HudUnitInfoStatCellView : View
	{
		[Header("Icon")]
		public UISprite		icon;
		public UISprite		auraIcon;

		[Header("Name")]
		public LocalizedLabel nameLabel;

		[Header("Tooltip")]
		public ToolTipConfigView tooltipConfig;

		[Header("Info Simple")]
		public UIWidget				simpleInfoContainer;
		public LocalizedLabel		statInfoLabel;

		[Header("Info Disabled")]
		public UIWidget				disabledInfoContainer;

		[Header("Info Aura Diff")]
		public UIWidget				auraInfoContainer;
		public LocalizedLabel		baseStatLabel;
		public LocalizedLabel		auraDiffLabel;

		[Header("Operation settings")]
		public bool					useSimpleInfoForDiff;
		public GameObject			simpleInfoDiffIndicator;

		public void SetNameLabel(string name)
		{
			if (nameLabel != null)
			{
				nameLabel.SetLabel(name);
			}
		}

		public void SetToolTipInfo(string baseName)
		{
			if(tooltipConfig != null)
			{
				// Builds localization keys from baseName; for example, ATTACK gives
				// TOOLTIP_ATTACK_TITLE and TOOLTIP_ATTACK_INFO.
				tooltipConfig.titleLocString = "TOOLTIP_" + baseName + "_TITLE";
				tooltipConfig.textLocString = "TOOLTIP_" + baseName + "_INFO";
			}
		}

		public void SetValuesDisabled()
		{
			if(simpleInfoDiffIndicator != null)
			{
				simpleInfoDiffIndicator.SetActive(false);
			}
			auraIcon.gameObject.SetActive(false);
			disabledInfoContainer.gameObject.SetActive(false);
			auraInfoContainer.gameObject.SetActive(false);
			// The placeholder is shown through the simple container, which reactivates it.
			SetValuesSimple("-");
		}

		public void SetValuesSimple(string label, bool preserveDiffIndicator = false)
		{
			// Diff callers pass preserveDiffIndicator so the indicator they just turned on is not
			// cleared.
			if(simpleInfoDiffIndicator != null && preserveDiffIndicator == false)
			{
				simpleInfoDiffIndicator.SetActive(false);
			}
			auraIcon.gameObject.SetActive(false);
			simpleInfoContainer.gameObject.SetActive(true);
			disabledInfoContainer.gameObject.SetActive(false);
			auraInfoContainer.gameObject.SetActive(false);
			statInfoLabel.SetLabel(label);
		}

		public void SetValuesDiff(string value, string newValue, ColorID colorId = ColorID.Positive)
		{
			if(value == newValue) // make sure we can diff
			{
				SetValuesSimple(value);
				return;
			}
			if(useSimpleInfoForDiff)
			{
				if(simpleInfoDiffIndicator != null)
				{
					simpleInfoDiffIndicator.SetActive(true);
				}
				int baseValue = 0;
				// A value that is not a plain integer leaves baseValue at 0. The last
				// space-separated token is then parsed instead, so "2 x 15" gives 15.
				int.TryParse(value, out baseValue);
				if(baseValue == 0) // is composite value?
				{
					int.TryParse(value.Split(' ').Last(), out baseValue);
				}
				int auraValue = 0;
				int.TryParse(newValue, out auraValue);
				// When both parse as positive, the suffix becomes their difference: base 10 and
				// aura 14 show +4. Otherwise newValue is shown unchanged.
				if(baseValue > 0 && auraValue > 0)
				{
					newValue = (auraValue - baseValue).ToString();
				}
				string diffValue = value + "<#008800> +" + newValue + "</color>";
				SetValuesSimple(diffValue, true);
			}
			else
			{
				auraIcon.gameObject.SetActive(false);
				simpleInfoContainer.gameObject.SetActive(false);
				disabledInfoContainer.gameObject.SetActive(false);
				auraInfoContainer.gameObject.SetActive(true);
				baseStatLabel.SetLabel(value);
				auraDiffLabel.SetLabel(newValue);
				// The diff label color comes from colorId, which is Positive by default.
				auraDiffLabel.SetActiveColorSwatch(colorId);
			}
		}
	}
}
