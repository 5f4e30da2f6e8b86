/*
 * Base view for a command's visuals: subclasses play them as a coroutine for a given result and
 * mode, while Undo only logs a warning unless overridden.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using UnityEngine;
    
namespace RalveZa
{
    public abstract class VisualPlayerCommand : View
    {
        public long commandExecuterFlags { get; set; }
    
        public abstract IEnumerator PlayCommandVisuals(IPlayerCommandResult commandResult, PlayerCommandExecutionMode visualMode);
    
        public virtual IEnumerator Undo(IPlayerCommandResult commandResult)
        {
            Logger.Warn("Undo not supported for : " + this);
            yield break;
        }
    }
}
