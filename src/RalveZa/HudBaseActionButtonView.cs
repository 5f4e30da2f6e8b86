using PathologicalGames;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Base class for the hud action buttons
    /// </summary>
    [RequireComponent(typeof(BasicButtonView))]
    public abstract class HudBaseActionButtonView : BaseRadioButtonView
    {
        public UIWidget contentContainer;

        /// <summary>
        /// The presentable is read through baseButton, which each subclass resolves from its own
        /// BasicButtonView.
        /// </summary>
        public BasePresentableView presentable { get { return baseButton.presentableView; } }
    }
}
