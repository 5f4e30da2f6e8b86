/*
 * Runs a Strange command as a MonoBehaviour so its work can span frames inside a coroutine.
 * Execute retains the command and starts ExecuteCoroutine, which each subclass overrides. Release
 * clears retain and hands the command back to the command binder. Fail asks the binder to stop it,
 * Restore uninjects it and marks it clean, and Cancel only sets the cancelled flag.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.injector.api;

namespace RalveZa
{
    public class MonoBehaviourCommand : MonoBehaviour, ICommand
    {
        public MonoBehaviourCommand()
        {
            IsClean = false;
        }

        [Inject]
        public ICommandBinder commandBinder { get; set; }

        [Inject]
        public IInjectionBinder injectionBinder { get; set; }

        /// A storage bucket
        public object data { get; set; }
        public bool cancelled { get; set; }
        public bool IsClean { get; set; }

        public int sequenceId { get; set; }

        virtual public void Execute()
        {
            // Retaining first makes the binder's ReleaseCommand skip this command, so the
            // component lives until the coroutine calls Release.
            Retain();
            StartCoroutine(ExecuteCoroutine());
        }

        protected virtual System.Collections.IEnumerator ExecuteCoroutine()
        {
            // The base body throws as soon as StartCoroutine first advances the iterator.
            throw new CommandException("You must override the Execute method in every Command", CommandExceptionType.EXECUTE_OVERRIDE);
        }

        virtual public void Retain()
        {
            retain = true;
        }

        virtual public void Release()
        {
            retain = false;
            if (commandBinder != null)
            {
                commandBinder.ReleaseCommand(this);
            }
        }

        virtual public void Restore()
        {
            injectionBinder.injector.Uninject(this);
            IsClean = true;
        }

        virtual public void Fail()
        {
            if (commandBinder != null)
            {
                commandBinder.Stop(this);
            }
        }

        public void Cancel()
        {
            cancelled = true;
        }

        /// Whether the command should stay retained after an asynchronous Return
        public bool retain { get; set; }
    }
}
