/*
 * Runs one AI player through a shared blackboard. Init builds the blackboard from the match
 * injector and stores the agent container. It then attaches and initializes every
 * SparkModule-attributed type as a component, and injects the asset. SetupNewTurn clears
 * turn-scoped data and republishes the match-scoped inputs. Think asks the blackboard for
 * CommandsToExecute and hands the result to the caller's callback unless the editor has control.
 * Calls go Init, then SetupNewTurn, then Think, with Update forwarded every tick.
 */
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using UnityEngine;
using RalveZa.Spark.Data;
using RalveZa.Spark.Utils;

namespace RalveZa.Spark.Impl
{
    public class SparkAgent : ISparkAgent
    {
        [Inject( GameSceneInjection.MATCH_INJECTION_BINDER )]
        public ICrossContextInjectionBinder matchContextBinder { get; set; }

		public ISparkBlackboard blackboard { get; private set; }
        public SparkAsset sparkAsset;

        private Action<List<IPlayerCommand>> commandsCallback;
        private SparkAgentThinkOptions thinkOptions;

		public void Init( GameObject agentContainer, SparkAsset asset, SparkAgentThinkOptions options )
		{
			InitializeBlackboard( agentContainer );
			sparkAsset = asset;
            thinkOptions = options;

            sparkAsset.PerformInjection( matchContextBinder.injector );

            SparkLogger.Log( "Spark Initialized", ( int )LogLevel.Info );
        }

        private void InitializeBlackboard( GameObject agentContainer )
        {
            blackboard = ( SparkBlackboard )matchContextBinder.injector.Inject( new SparkBlackboard() );
            // Stored before any expert is created because SparkSensorBlackboardExpert reads
            // AgentContainer inside its InitSparkBlackboardExpert.
            blackboard.StoreData( SparkBlackboardKeys.AgentContainer, agentContainer, SparkBlackboardStorageScope.Match );

            List<Type> blackboardExpertTypes = AttributeUtil.GetTypesByAttribute<SparkModuleAttribute>();
            foreach( Type type in blackboardExpertTypes )
            {
                // AddComponent places each expert on the container, so every attributed type must
                // be a Component. Injection runs before InitSparkBlackboardExpert so injected
                // services are ready during init.
                ISparkBlackboardExpert expert = ( ISparkBlackboardExpert )agentContainer.AddComponent( type );
                matchContextBinder.injector.Inject( expert );
                expert.InitSparkBlackboardExpert( blackboard );
            }
        }

		public void SetupNewTurn( PlayerStateModel player, MatchModel match )
        {
            SparkLogger.Log( "Setting up new turn", ( int )LogLevel.Debug );

            blackboard.Clear( SparkBlackboardStorageScope.Turn );
            // These inputs are rewritten at Match scope each turn, after turn data is cleared,
            // replacing the previous turn's options, player, match and asset.
            blackboard.StoreData( SparkBlackboardKeys.ThinkOptions, thinkOptions, SparkBlackboardStorageScope.Match );
            blackboard.StoreData( SparkBlackboardKeys.ControllingPlayer, player, SparkBlackboardStorageScope.Match );
            blackboard.StoreData( SparkBlackboardKeys.CurrentMatch, match, SparkBlackboardStorageScope.Match );
            blackboard.StoreData( SparkBlackboardKeys.SparkAsset, sparkAsset, SparkBlackboardStorageScope.Match );
		}

        public void Think( Action<List<IPlayerCommand>> callback )
        {
            SparkLogger.Log( "Thinking...", ( int )LogLevel.Info );

            SparkHacks.filterUnitUid = SparkHacks.NO_FILTER;
            // Held in a field for the asynchronous reply; a second Think before the reply arrives
            // replaces the callback.
            commandsCallback = callback;
            blackboard.RetrieveData<FinalCommands>( SparkBlackboardKeys.CommandsToExecute, OnRetrevedActionToExecute, thinkOptions );
        }

        private void OnRetrevedActionToExecute( FinalCommands commands )
        {
            SparkLogger.Log( "Thinking complete.", ( int )LogLevel.Info );

            //if the editor has control, we don't want to do anything until told to go
            if( thinkOptions.editorHasControl )
            {
                blackboard.Clear( SparkBlackboardStorageScope.Turn );
                return;
            }

            commandsCallback.Invoke( commands.commands );
        }

        public void Update()
        {
            blackboard.Update();
        }
    }
}
