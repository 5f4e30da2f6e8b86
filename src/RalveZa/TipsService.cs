/*
 * Picks a random tip to show. If a match is current, the tip comes from the tips tagged for that
 * match's mission; otherwise from the mission preset through SetMissionId; otherwise from the
 * general pool. Mission tags are looked up in the mission data provider by mission id. A mission
 * with no tagged tips falls back to the general pool, and an empty general pool logs a warning and
 * yields null.
 */
using Facebook.Unity;
using UnityEngine;
using ZeroFormatter;

namespace RalveZa
{
    public class TipsService : ITipsService
    {
        public static string TIP_GENERAL_TAG = "tip_general";
        /// <summary>
        /// Stays empty until SetMissionId is called, and is read only when no match template id is
        /// available.
        /// </summary>
        private string presetMissionId = string.Empty;

        [Inject]
        public ITipsDataProvider tipsData { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public IMissionDataProvider missionData { get; set; }

        public void SetMissionId(string missionId)
        {
            presetMissionId = missionId;
        }

        private TipVO MissionTip(string missionId)
        {
            var wolvesTips = tipsData.GetTipsWithTab(missionId);

            // The int overload of Random.Range excludes its maximum, so with 3 tips it returns
            // index 0, 1 or 2.
            return wolvesTips.Count > 0 ? wolvesTips[Random.Range(0, wolvesTips.Count)] : GeneralTip();
        }

        private TipVO GeneralTip()
        {
            var generalTips = tipsData.GetTipsWithTab(TIP_GENERAL_TAG);
            if (generalTips.Count == 0) {
                Logger.Warn("Tips data does not exist or tips are not tagged with tip_general tag!");
                return null;
            }
            return generalTips[Random.Range(0, generalTips.Count)];
        }

        public TipVO generalTip
        {
            get
            {
                // The current match wins over the preset mission; a null match or an empty
                // template id falls through to the preset.
                string missionId = currentMatchService.currentMatch == null ? null : currentMatchService.currentMatch.vo.match_template_id;

                if (!string.IsNullOrEmpty(missionId))
                {
                    return MissionTip(missionData[missionId].tip_tag_id);
                }

                if (!string.IsNullOrEmpty(presetMissionId)) {
                    return MissionTip(missionData[presetMissionId].tip_tag_id);
                }

                return GeneralTip();
            }
        }
    }
}
