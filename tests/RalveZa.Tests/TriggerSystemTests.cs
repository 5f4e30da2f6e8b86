/*
 * Builds the trigger system in a binder of its own, feeds it JSON scripts through an in-memory
 * data container, then runs frames of the player loop and checks what the scripts' actions did
 * through player prefs, signals and views. StartTriggers keeps an order: the bindings, then the
 * test's own, then the data provider's Init (which reads the scripts), then the trigger service's
 * Init and InitializeTriggers with the ids the provider yielded. Player prefs persist between
 * runs, so each test adds a Guid to its keys and starts from an unset value.
 */
using System;
using System.Collections.Generic;
using RalveZa.TriggerSystem;
using RalveZa.TriggerSystem.Impl;
using RalveZa.TriggerSystem.Serialization.Impl;
using strange.extensions.injector.api;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    public class TriggerSystemTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so any program an earlier test started is
        /// ended before each one.
        /// </summary>
        public TriggerSystemTests() { StartTests.EndProgram(); }

        /// <summary>
        /// The trigger data as the data container hands it over: one script a file.
        /// </summary>
        private class ScriptFiles : IMatchDataContainer
        {
            /// <summary>
            /// Each entry is the whole JSON text of one script, handed over in the order given.
            /// </summary>
            private readonly string[] files;

            public ScriptFiles(params string[] files)
            {
                this.files = files;
            }

            /// <summary>
            /// The data id and load method are ignored: the scripts are fixed when the container is
            /// made.
            /// </summary>
            public void Setup(string dataId, DataLoadMethod dataLoadMethod)
            {
            }

            /// <summary>
            /// Both callbacks run at once, inside the call, each script before the end is
            /// signalled, so the provider's Init has read every script by the time it returns.
            /// </summary>
            public void LoadLatestFileData(Action<string> OnDataLoaded, Action OnAllDataDownloaded)
            {
                foreach (string file in files)
                {
                    OnDataLoaded(file);
                }
                OnAllDataDownloaded();
            }
        }

        /// <summary>
        /// No extra bindings; the scripts' actions are injected from the new binder itself.
        /// </summary>
        private static InjectionBinder StartTriggers(params string[] scripts)
        {
            return StartTriggers(null, scripts);
        }

        // The bindings given are made before the scripts' actions are injected.
        private static InjectionBinder StartTriggers(Action<InjectionBinder> bind, params string[] scripts)
        {
            PlayerLoop.fixedTimeStep = true;

            InjectionBinder binder = new InjectionBinder();
            // The binder is bound as the cross-context binder under the scene's injection name,
            // which is where the actions are injected from; a test's own bindings are made after
            // this, as the profile test makes the menu's.
            binder.Bind<ICrossContextInjectionBinder>().ToValue(binder).ToName(GameSceneInjection.INJECTION_BINDER);
            binder.Bind<IMatchDataContainer>().ToValue(new ScriptFiles(scripts));
            binder.Bind<IMissionObjectiveDataProvider>().To<MissionObjectiveDataProvider>().ToSingleton();
            binder.Bind<ITriggerDataProvider>().To<TriggerDataProvider>().ToSingleton();
            binder.Bind<ITriggerValueCreator>().To<TriggerValueCreator>().ToSingleton();
            binder.Bind<ITriggerDataLoader>().To<TriggerDataLoader>().ToSingleton();
            binder.Bind<ITriggerService>().To<TriggerService>().ToSingleton();
            binder.Bind<GotoTriggerEventSignal>().ToSingleton();
            binder.Bind<BreakTriggerEventSignal>().ToSingleton();
            binder.Bind<StopTriggerEventSignal>().ToSingleton();
            binder.Bind<GenericEnumTriggerEventSignal>().ToSingleton();
            binder.Bind<GenericStringTriggerEventSignal>().ToSingleton();
            binder.Bind<BattleFlowPlayerTurnStateEnteredSignal>().ToSingleton();
            binder.Bind<HqPresentedSignal>().ToSingleton();
            binder.Bind<ITriggerIDService>().To<UITriggerIDService>().ToSingleton();
            binder.Bind<IUITutorialService>().To<UITutorialService>().ToSingleton();
            if (bind != null) bind(binder);

            // Init reads the scripts through the ScriptFiles bound above.
            ITriggerDataProvider triggerData = binder.GetInstance<ITriggerDataProvider>();
            triggerData.Init(null);

            // Only the ids are passed on; the trigger data loader resolves each script by its id.
            List<TriggerScriptInfo> triggerScripts = new List<TriggerScriptInfo>();
            foreach (SwfTriggerCollectionVO script in triggerData)
            {
                triggerScripts.Add(new TriggerScriptInfo(script.id));
            }

            ITriggerService triggerService = binder.GetInstance<ITriggerService>();
            // Init comes before InitializeTriggers, which takes the new container objects and the
            // match trigger group.
            triggerService.Init();
            ((ITriggerInitializer)triggerService).InitializeTriggers(new GameObject("triggerContainer"), new GameObject("actionContainer"),
                triggerScripts, TriggerGroupNames.MATCH_TRIGGERS, binder.GetInstance<ITriggerDataLoader>());
            return binder;
        }

        [Fact]
        public void ScriptOfTwoActionsRunsThemInOrderWithTheirParameters()
        {
            // A 1.0 second wait comes before the write, so the key is still unset after 15 frames
            // and holds 7 after 45 frames in all.
            string key = "intro_done" + Guid.NewGuid();
            StartTriggers(@"{""id"": ""intro"", ""type"": ""universal_match"", ""actions"": [
                {""action"": ""WaitXSeconds"", ""params"": [{""value"": 1.0}]},
                {""action"": ""SetPlayerPrefsInt"", ""params"": [{""value"": """ + key + @"""}, {""value"": 7}]}]}");

            PlayerLoop.Run(15);
            Assert.Equal(0, PlayerPrefs.GetInt(key));

            PlayerLoop.Run(30);
            Assert.Equal(7, PlayerPrefs.GetInt(key));
        }

        [Fact]
        public void EventStartsItsTriggerWhoseFalseIfSkipsItsBlock()
        {
            string run = Guid.NewGuid().ToString();
            // The sender dispatches "unit_moved"; the listener names it as its event, so it starts
            // from that dispatch.
            StartTriggers(
                @"{""id"": ""sender"", ""type"": ""universal_match"", ""actions"": [
                    {""action"": ""SendGenericStringSignalTriggerAction"", ""params"": [{""value"": ""unit_moved""}]}]}",
                @"{""id"": ""listener"", ""type"": ""universal_match"", ""events"": [""unit_moved""], ""conditions"": [{""value"": false}], ""actions"": [
                    {""action"": ""IfTriggerAction"", ""params"": [{""value"": 0}]},
                    {""action"": ""SetPlayerPrefsInt"", ""params"": [{""value"": ""in_block" + run + @"""}, {""value"": 1}], ""depth"": 1},
                    {""action"": ""SetPlayerPrefsInt"", ""params"": [{""value"": ""after_block" + run + @"""}, {""value"": 2}]}]}");

            // The listener's depth-1 action is the If's block and stays unwritten; the depth-0
            // action after it still runs and writes 2.
            PlayerLoop.Run(5);

            Assert.Equal(0, PlayerPrefs.GetInt("in_block" + run));
            Assert.Equal(2, PlayerPrefs.GetInt("after_block" + run));
        }

        [Fact]
        public void ValueProvidersReadACounterFromTheDataBankAndNameASignalByItsType()
        {
            string key = "lives" + Guid.NewGuid();
            // An unset counter decreases twice to -2, which DataBankValue reads back for the
            // write; Type names the signal by its full type name for DispatchSimpleSignal.
            InjectionBinder binder = StartTriggers(@"{""id"": ""counter"", ""type"": ""universal_match"", ""actions"": [
                {""action"": ""DecreaseCounter"", ""params"": [{""value"": """ + key + @"""}]},
                {""action"": ""DecreaseCounter"", ""params"": [{""value"": """ + key + @"""}]},
                {""action"": ""SetPlayerPrefsInt"", ""params"": [{""value"": """ + key + @"""}, {""func"": ""DataBankValue"", ""params"": [{""value"": """ + key + @"""}]}]},
                {""action"": ""DispatchSimpleSignal"", ""params"": [{""func"": ""Type"", ""params"": [{""value"": ""RalveZa.UserNameConfirmedSignal""}]}]}]}");
            bool dispatched = false;
            // Bound and listened to after the start but before any frame runs, so the dispatch in
            // the first frames reaches the listener.
            binder.Bind<UserNameConfirmedSignal>().ToSingleton();
            binder.GetInstance<UserNameConfirmedSignal>().AddListener(() => dispatched = true);

            PlayerLoop.Run(5);

            Assert.Equal(-2, PlayerPrefs.GetInt(key));
            Assert.True(dispatched);
        }

        [Fact]
        public void UserProfileVisibilityFalseHidesTheInfoBarsProfileAndKeepsItsBackButton()
        {
            using (GameServer.Server server = StartTests.StartServer())
            {
                UISceneContext menu = StartTests.StartToHome();
                INavigationService navigation = menu.injectionBinder.GetInstance<INavigationService>();
                // Home must be on top before the flags are read, so both flags are known to be set
                // before the script runs.
                StartTests.Run(600, () => navigation.IsViewOnTop(ViewId.HEADQUARTERS));
                Assert.Equal(InfoBarVisibilityFlags.ActionOrBack | InfoBarVisibilityFlags.ProfileInfo, navigation.infoBarVisibilityFlags & (InfoBarVisibilityFlags.ActionOrBack | InfoBarVisibilityFlags.ProfileInfo));

                // The script's actions are injected from the menu's binder, as its global scripts' are.
                StartTriggers(binder => binder.Bind<ICrossContextInjectionBinder>().ToValue(menu.injectionBinder).ToName(GameSceneInjection.INJECTION_BINDER), @"{""id"": ""profile"", ""type"": ""universal_match"", ""actions"": [
                    {""action"": ""SetUserProfileVisibility"", ""params"": [{""value"": false}]}]}");
                PlayerLoop.Run(5);

                // CurrencyInfo is in the mask too, so it must also be off while the back button
                // stays.
                Assert.Equal(InfoBarVisibilityFlags.ActionOrBack, navigation.infoBarVisibilityFlags & (InfoBarVisibilityFlags.ActionOrBack | InfoBarVisibilityFlags.ProfileInfo | InfoBarVisibilityFlags.CurrencyInfo));
                Assert.False(GameObject.Find("info_bar").GetComponent<InfoBarView>().playerProfileView.presentableView.isVisible);
            }
        }

        [Fact]
        public void TutorialPointsAtAWidgetWithItsMessageThenRemovesThePointer()
        {
            string id = "button_battle" + Guid.NewGuid();
            InjectionBinder binder = StartTriggers(@"{""id"": ""tutorial"", ""type"": ""universal_match"", ""actions"": [
                {""action"": ""PointAtUIElement"", ""params"": [{""value"": """ + id + @"""}, {""value"": ""up""}, {""value"": ""TUTORIAL_BATTLE""}]},
                {""action"": ""WaitXSeconds"", ""params"": [{""value"": 1.0}]},
                {""action"": ""RemovePointAtUI"", ""params"": [{""value"": """ + id + @"""}]}]}");
            GameObject button = new GameObject(id);
            // The widget is found by the id registered here, after the start but before any frame
            // runs.
            binder.GetInstance<ITriggerIDService>().RegisterTriggerID(id, button);

            PlayerLoop.Run(15);
            Transform message = button.transform.Find("TutorialPointer/TutorialMessage");
            // With "up" the pointer's message sits 100 units above the widget.
            Assert.Equal(new Vector3(0f, 100f, 0f), message.localPosition);
            Assert.Equal("TUTORIAL_BATTLE", message.GetComponent<UILabel>().text);

            PlayerLoop.Run(30);
            // After the wait, RemovePointAtUI removes the pointer, leaving the widget with no
            // children.
            Assert.Equal(0, button.transform.childCount);
        }
    }
}
