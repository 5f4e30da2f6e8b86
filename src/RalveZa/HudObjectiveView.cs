/*
 * Holds the objective text set by its mediator and how long the description stays shown, from 4 to
 * 40.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class HudObjectiveView : View
    {
        public string objectiveTitle { get; set; }

        public string objectiveDescription { get; set; }

        [Range(4f, 40f)]
        public float objectiveDescriptionDisplayDuration = 20f;
    }
}
