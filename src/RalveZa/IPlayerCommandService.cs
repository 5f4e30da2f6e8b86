/*
 * Runs player commands on a match: it is given a command container and a match, executes or undoes
 * commands with optional callbacks, exposes a history and counter, and sets the executor mode.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
    public delegate void PlayerCommandServiceCallback(IPlayerCommand command);

    public interface IPlayerCommandService
    {
        void SetCommandContainer(IPlayerCommandContainer cmdContainer);

        void Init(MatchModel match);

        void Execute(IPlayerCommand command, PlayerCommandServiceCallback callback = null, bool store = true);

        void Undo(IPlayerCommand command = null, PlayerCommandServiceCallback callback = null, bool remove = true);

        void SetCommandExecutorMode(PlayerCommandExecutionMode executionMode);

        /// <summary>
        /// The new() constraint limits this to command types with a public parameterless
        /// constructor.
        /// </summary>
        T CreatePlayerCommand<T>() where T : IPlayerCommand, new();

        void CallWhenCurrentCommandCompletes(Action callback);

        bool IsIdle();

        void CheckCallbacks();

        void CleanUp();

        int commandCounter { get; set; }
        
        List<CommandExecution> commandHistory { get; }
        
        MatchModel currentMatch { get; set; }
    }
}
