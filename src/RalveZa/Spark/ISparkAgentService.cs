/*
 * AI service contract: Init takes a list of excluded ints, a difficulty and the match. Think hands
 * a player's commands to a callback. initialized reports whether setup has happened.
 */
using System.Collections.Generic;
using System;

namespace RalveZa.Spark
{
    public interface ISparkAgentService
    {
        bool initialized { get; }
        void Init(List<int> excludes, int difficulty,  MatchModel match);
        void ReInit();
        void Think(PlayerStateModel player, MatchModel match, Action<List<IPlayerCommand>> callback);
        void ExecuteAI();
        void StopAI();
    }
}
