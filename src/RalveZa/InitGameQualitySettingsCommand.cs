/*
 * Applies device-dependent default options by delegating the whole job to the default options
 * service.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace RalveZa
{
    public class InitGameQualitySettingsCommand : Command
    {
        [Inject]
        public IDefaultOptionsService defaultOptionsService { get; set; }

        public override void Execute()
        {
            defaultOptionsService.InitDefaultOptionsBasedOnDevice();
        }
    }
}
