/*
 * Adds a TapdaqService component to the context view and binds it as a cross-context singleton, so
 * other contexts that inject ITapdaqService get this same instance.
 */
using strange.extensions.command.impl;
using UnityEngine;
using strange.extensions.context.api;

namespace RalveZa
{
    public class StartTapdaqCommand : Command
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        public override void Execute()
        {
            Logger.Log("StartTapdaqCommand");

            var service = contextView.AddComponent<TapdaqService>();
            injectionBinder.Bind<ITapdaqService>().ToValue(service).ToSingleton().CrossContext();
        }
    }
}
