using System.Collections.Generic;
using System.Linq;
using RalveZa.Spark;
using RalveZa.Spark.Data;
using RalveZa.Spark.Impl;
using strange.extensions.injector.api;
using strange.extensions.pool.api;
using strange.extensions.pool.impl;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The CPU player's turn on the test match: an agent of the program's spark asset (the setting
    /// spark.assetToLoad names it) plays p1's turn through SparkAgentService, whose commands run as
    /// CpuPlayerController runs them.
    /// </summary>
    [Collection("BattleCore")]
    public class SparkAgentTests
    {
        public SparkAgentTests() { StartTests.EndProgram(); }

        /// <summary>
        /// Keeps the AI's crash reports.
        /// </summary>
        private class CrashReports : IClientMatchDebuggerService
        {
            public readonly List<string> messages = new List<string>();

            public void SendDebugReport(DebugReportReason debugReportReason, string message, bool delaySend)
            {
                messages.Add(message);
            }
        }

        [Fact]
        public void CpuTurnAttacksWithEachUnitThatCanThenEndsTheTurn()
        {
            TestMatch m = new TestMatch();
            ICrossContextInjectionBinder binder = m.context.injectionBinder;
            binder.Bind<ICrossContextInjectionBinder>().ToValue(binder).ToName(GameSceneInjection.MATCH_INJECTION_BINDER);
            binder.Bind<WeightedActionNode>().To<WeightedActionNode>();
            binder.Bind<SparkActionParams>().To<SparkActionParams>();
            binder.Bind<IPool<WeightedActionNode>>().To<Pool<WeightedActionNode>>().ToSingleton();
            binder.Bind<IPool<SparkActionParams>>().To<Pool<SparkActionParams>>().ToSingleton();
            CrashReports crashReports = new CrashReports();
            binder.Bind<IClientMatchDebuggerService>().ToValue(crashReports);
            binder.Bind<AICommandGeneratedSignal>().ToSingleton();
            binder.Bind<AICommandExecutedSignal>().ToSingleton();

            GameProperties.Load();
            // A second of each frame as the CPU's budget (spark.timeSlice, a share of the frame's time): this turn
            // takes far less, so it is thought without yielding a frame.
            GameProperties.sparkTimeSlice = 30;

            SparkAgentService spark = new GameObject("spark").AddComponent<SparkAgentService>();
            binder.Bind<ISparkAgentService>().ToValue(spark);
            binder.injector.Inject(spark);

            List<IPlayerCommand> executed = new List<IPlayerCommand>();
            var executedSignal = binder.GetInstance<AICommandExecutedSignal>();
            binder.GetInstance<AICommandGeneratedSignal>().AddListener(command =>
                m.commands.Execute(command, done =>
                {
                    executed.Add(command);
                    executedSignal.Dispatch(command);
                }));

            PlayerStateModel cpu = m.Player("p1");
            spark.ReInit();
            PlayerLoop.fixedTimeStep = true;
            PlayerLoop.Run(1);
            spark.Think(cpu, m.match, commands => { });
            PlayerLoop.Run(2);

            Assert.Empty(crashReports.messages);
            Assert.Equal(3, executed.Count);
            Assert.All(executed.Take(2), command => Assert.IsType<AttackUnitPlayerCommand>(command));
            Assert.IsType<EndTurnPlayerCommand>(executed.Last());
            Assert.Equal(new[] { 1, 3 }, executed.Take(2).Cast<AttackUnitPlayerCommand>().Select(command => command.selectedUnitUid).OrderBy(uid => uid));
            Assert.False(m.Unit(1).canAttack() || m.Unit(3).canAttack());
            Assert.True(m.Unit(2).hp < 10 || m.Unit(4).hp < 3);
        }
    }
}
