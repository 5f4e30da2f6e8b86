/*
 * Holds plain data for a CEO: deploy cost, three stats, one attachment id per body slot and a
 * Unity Color for its section.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    public class CeoVO
    {
        public string id;
        public string name;
        public int deploy_cost;
        public int stat_atk;
        public int stat_def;
        public int stat_util;

        public string attachment_head;
        public string attachment_core;
        public string attachment_legs;
        public string attachment_arm_R;
        public string attachment_arm_L;
        public string attachment_back;

        public Color sectionColor;

        public CeoVO()
        {
        }

        /// <summary>
        /// Always returns six entries in a fixed order: head, core, legs, right arm, left arm,
        /// back. A slot with no attachment appears as a null entry rather than being skipped.
        /// </summary>
        public List<string> GetAttachmentsList()
        {
            return new List<string>
            {
                attachment_head,
                attachment_core,
                attachment_legs,
                attachment_arm_R,
                attachment_arm_L,
                attachment_back
            };
        }
    }
}
