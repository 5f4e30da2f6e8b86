/*
 * Signal command binder that builds MonoBehaviourCommand types as components on one shared
 * GameObject, made in the constructor, and injects them. Other command types come from the base
 * binder. Pooling is off and AddComponent runs on every request, so each dispatch gets a fresh
 * component.
 */
using System;
using UnityEngine;
using strange.extensions.command.api;
using strange.extensions.command.impl;

namespace RalveZa
{
	public class MonoBehaviourSignalCommandBinder : SignalCommandBinder
	{
        private GameObject cmdContainer;

		public MonoBehaviourSignalCommandBinder() : base()
		{
            usePooling = false;
            cmdContainer = new GameObject("MonoBehaviourCommandsContainer");
        }

        protected override ICommand getCommand(Type type)
        {
            if (typeof(MonoBehaviourCommand).IsAssignableFrom(type))
            {
                var cmd = (MonoBehaviourCommand) cmdContainer.AddComponent(type);
                injectionBinder.injector.Inject(cmd);
                return cmd;
            }

            return base.getCommand(type);
        }

        public override void ReleaseCommand(ICommand command)
        {
            // Retained commands are ignored here; they come back once Release has cleared retain.
            if (!command.retain)
            {
                if (activeCommands.Contains(command))
                {
                    activeCommands.Remove(command);
                }
                else if (activeSequences.ContainsKey(command))
                {
                    var binding = activeSequences[command];
                    var data = command.data;
                    activeSequences.Remove(command);
                    // The data is read before the entry is removed and is passed on, so the next
                    // command in the sequence receives the same payload.
                    next(binding, data, command.sequenceId + 1);
                }

                if (command is MonoBehaviourCommand)
                {
                    UnityEngine.Object.Destroy(command as MonoBehaviourCommand);
                }
            }
        }
    }
}
