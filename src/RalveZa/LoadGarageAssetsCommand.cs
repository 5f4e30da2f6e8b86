/*
 * Runs an empty Execute, so dispatching this command only injects its dependencies and completes
 * at once without being retained.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace RalveZa
{
public class LoadGarageAssetsCommand : Command
    {
        [Inject]
        public IUnitPrefabService unitPrefabService { get; private set; }
        [Inject]
        public IUnitInventoryService unitInventoryService { get; set; }

        [Inject]
        public IOperationExecutor executor { get; set; }

        public override void Execute()
        {
        }
    }
}
