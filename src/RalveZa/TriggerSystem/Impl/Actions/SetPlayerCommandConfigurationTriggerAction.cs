/*
 * Switches the player command executor to the visual mode looked up from the config id in
 * parameter 0, then holds the trigger for 0.4 seconds.
 */
using System.Collections;
using UnityEngine;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Set player command configuration.
    /// </summary>
    [TriggerAction("SetPlayerCommandConfiguration", "Set player command configuration", "Commands", "Sets the player command configuration", "    Set ({0}) player command configuration.")]
    public class SetPlayerCommandConfigurationTriggerAction : TriggerAction
    {
        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        [TriggerParam(0, "Player command config")]
        private string config
        {
            get { return GetParamValue<string>(0); }
        }
        
        public override IEnumerator Execute()
        {
            // Whatever GetVisualModeById returns for the id is passed to the service unchanged.
            playerCommandService.SetCommandExecutorMode(PlayerCommandExecutionMode.GetVisualModeById(config));

            // Yield a bit, since the mode change will fire off an animation...
            yield return new WaitForSeconds(0.4f);
        }
    }
}
