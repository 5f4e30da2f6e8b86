/*
 * Mediator for the screen inner glow view that registers only the base listeners.
 */
using UnityEngine;

namespace RalveZa
{
    public class HudScreenInnerGlowMediator : ListenerMediator
    {
        [Inject] public HudScreenInnerGlowView view { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
        }
    }
}
