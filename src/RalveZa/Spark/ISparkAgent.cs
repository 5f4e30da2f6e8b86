/*
 * Agent contract: Init with a container, asset and options, and SetupNewTurn for a player and
 * match. Think delivers a list of player commands through a callback, so results may arrive after
 * the call returns.
 */
using System;
using System.Collections.Generic;
using RalveZa.Spark.Data;
using UnityEngine;

namespace RalveZa.Spark
{
    public interface ISparkAgent
    {
        void Init(GameObject agentContainer, SparkAsset asset, SparkAgentThinkOptions options);
        void SetupNewTurn(PlayerStateModel player, MatchModel match);
        void Think(Action<List<IPlayerCommand>> callback);
        ISparkBlackboard blackboard { get; }
        void Update();
    }
}
