/*
 * Routes the state machine base classes' logging into the game Logger. There are two variants: one
 * generic over the data type handed to its states, and one without data. Both override the same
 * eight hooks in the same way. Plain logs go out at STATE_MACHINE level, errors to Error,
 * exceptions to Fatal, and warnings to Warn, each with or without a Unity object context.
 */
using System;
using UnityEngine;

namespace RalveZa
{
    public class GameStateMachine<TStateDataType> : InjectedStateMachine<TStateDataType>
    {
        /// <summary>
        /// The parameterless constructor leaves id and data to the base defaults; the other passes
        /// both straight through.
        /// </summary>
        public GameStateMachine() : base() { }
        public GameStateMachine(string id, TStateDataType data) : base(id, data) { }

        #region InjectedStateMachine overrides

        /// <summary>
        /// Only plain Log calls carry a level, so STATE_MACHINE filtering applies to them and not
        /// to errors, warnings or exceptions.
        /// </summary>
        protected override void Log(object message)
        {
            Logger.Log(message, GameLoggerLevel.STATE_MACHINE);
        }

        protected override void Log(object message, UnityEngine.Object context)
        {
            Logger.Log(message, context, GameLoggerLevel.STATE_MACHINE);
        }

        protected override void LogError(object message)
        {
            Logger.Error(message);
        }

        protected override void LogError(object message, UnityEngine.Object context)
        {
            Logger.Error(message, context);
        }

        protected override void LogException(Exception exception)
        {
            // Exceptions are reported at Fatal severity, one step above the Error used for
            // LogError.
            Logger.Fatal(exception);
        }

        protected override void LogException(Exception exception, UnityEngine.Object context)
        {
            Logger.Fatal(exception, context);
        }

        protected override void LogWarning(object message)
        {
            Logger.Warn(message);
        }

        protected override void LogWarning(object message, UnityEngine.Object context)
        {
            Logger.Warn(message, context);
        }

        #endregion InjectedStateMachine overrides
    }

    /// <summary>
    /// Same overrides as the generic machine, for state machines that carry no shared data object.
    /// </summary>
    public class GameStateMachine : InjectedStateMachine
    {
        public GameStateMachine() : base() { }
        /// <summary>
        /// Takes only an id, since this variant has no data to pass to the base.
        /// </summary>
        public GameStateMachine(string id) : base(id) { }

        #region InjectedStateMachine overrides

        protected override void Log(object message)
        {
            Logger.Log(message, GameLoggerLevel.STATE_MACHINE);
        }

        protected override void Log(object message, UnityEngine.Object context)
        {
            Logger.Log(message, context, GameLoggerLevel.STATE_MACHINE);
        }

        protected override void LogError(object message)
        {
            Logger.Error(message);
        }

        protected override void LogError(object message, UnityEngine.Object context)
        {
            Logger.Error(message, context);
        }

        protected override void LogException(Exception exception)
        {
            Logger.Fatal(exception);
        }

        protected override void LogException(Exception exception, UnityEngine.Object context)
        {
            Logger.Fatal(exception, context);
        }

        protected override void LogWarning(object message)
        {
            Logger.Warn(message);
        }

        protected override void LogWarning(object message, UnityEngine.Object context)
        {
            Logger.Warn(message, context);
        }

        #endregion InjectedStateMachine overrides
    }
}
