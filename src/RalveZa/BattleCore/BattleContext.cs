/*
 * Builds the battle's dependency-injection context when constructed, switching to signal-driven
 * commands and then registering the battle bindings in a fixed order. Match setup runs through two
 * signals bound to command sequences, and CleanUp releases the player command service when the
 * battle ends.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using strange.framework.api;
using RalveZa;
using UnityEngine;
using IInjectionBinder = strange.extensions.injector.api.IInjectionBinder;

namespace RalveZa.BattleCore
{
    public class BattleContext : CrossContext
    {
        public BattleContext()
        {
            // Marks this context as the first context before any setup runs.
            Context.firstContext = this;
            addCoreComponents();
            // Start drives the binding phase, including mapBindings below, so all bindings exist
            // once the constructor returns.
            Start();
        }

        protected override void addCoreComponents()
        {
            base.addCoreComponents();

            // Replaces the default command binder with SignalCommandBinder, so the signals bound
            // below can trigger commands.
            injectionBinder.Unbind<ICommandBinder>();
            injectionBinder.Bind<ICommandBinder>().To<SignalCommandBinder>().ToSingleton();
            // Makes the injection binder itself resolvable as both IInstanceProvider and
            // IInjectionBinder.
            injectionBinder.Bind<IInstanceProvider>().Bind<IInjectionBinder>().ToValue(injectionBinder);
        }
        protected override void mapBindings()
        {
            base.mapBindings();
            BattleCoreInjections.MainContextInjections(injectionBinder);
            BattleCoreInjections.MatchContextInjections(this);

            SetupBlackboxSpecificInjections();
            
            // Runs last, so post-setup sees every binding made above.
            BattleCoreInjections.PostSetup(this);
        }

        private void SetupBlackboxSpecificInjections()
        {
            injectionBinder.Bind<ICrossContextInjectionBinder>().ToValue(injectionBinder).ToName(BattleCoreInjections.NamedInjections.InjectionBinder).ToSingleton();
            // Has no ToSingleton, so each request gets a new MatchDataContainer.
            injectionBinder.Bind<IMatchDataContainer>().To<MatchDataContainer>();
            injectionBinder.Bind<IManifestFileDataProvider>().To<ManifestFileDataProvider>().ToSingleton();
            injectionBinder.Bind<IPlayerCommandExecutor>().To<BattleCorePlayerCommandExecutor>();

            injectionBinder.Bind<AnalyticSignal>().ToSingleton();
            injectionBinder.Bind<TrackEventSignal>().ToSingleton();
            injectionBinder.Bind<HandleCommandExecutedSignal>().ToSingleton();

            // Resolves the SignalCommandBinder singleton bound in addCoreComponents.
            ICommandBinder commandBinder = injectionBinder.GetInstance<ICommandBinder>();
            commandBinder.Bind<InitMatchSceneSignal>().InSequence().To<InitMatchRelatedServicesCommand>();
            // In sequence, the match state is fetched, initialised, turn actions set up, then
            // match services started.
            commandBinder.Bind<InitMatchStateSignal>().InSequence().To<GetMatchStateVoCommand>().To<InitMatchStateCommand>().To<InitTurnActionsCommand>().To<InitMatchServicesCommand>();
        }

        public void CleanUp()
        {
            IPlayerCommandService playerCommandService = injectionBinder.GetInstance<IPlayerCommandService>();
            playerCommandService.CleanUp();
        }
    }
}
