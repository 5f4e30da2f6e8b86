/*
 * Closes a tooltip view when it is clicked, or when another tooltip announces itself through the
 * exclusive signal, which carries the instance id of the tooltip that just opened.
 */
namespace RalveZa
{
    using strange.extensions.signal.impl;

    using UnityEngine;

    public class ToolTipExclusiveSignal : Signal<int> { }

    public class ToolTipMediator : ListenerMediator
    {
        [Inject] public ToolTipView view { get; set; }
        [Inject] public ToolTipExclusiveSignal toolTipExclusiveSignal { get; set; }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();
        }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            if (view.inputDetectable != null)
            {
                RegisterListener(view.inputDetectable.inputClickSignal, OnClicked);
            }

            RegisterListener(toolTipExclusiveSignal, OnExclusiveSignal);
        }

        void OnClicked(InputDetectable input)
        {
            view.StopToolTip();
        }

        /// <summary>
        /// A destroyed mediator ignores the signal. Any id other than this game object's closes the
        /// view, so only one tooltip stays open.
        /// </summary>
        void OnExclusiveSignal(int id)
        {
            if (this == null)
            {
                return;
            }

            if (id != gameObject.GetInstanceID())
            {
                view.StopToolTip();
            }
        }
    }
}
