/*
 * Sets a named bool parameter on a building's animator, reaching it through the GameObject
 * registered for the building model and that object's BuildingView component.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
    using System.Collections;
    using System.Collections.Generic;
    using RalveZa.TriggerSystem.Bridge;
    using UnityEngine;
    using Logger = RalveZa.Logger;
    
    [TriggerAction("SetBuildingAnimationBool", "SetBuildingAnimationBool", "Building", "Set building animation bool value.", "    Set building ({0}) animation bool ({1}) to ({2}).")]
    public class SetBuildingAnimationBoolTriggerAction : TriggerAction
    {
        [TriggerParam(0, "building")] private BuildingModel building { get { return GetParamValue<BuildingModel>(0); } }
        [TriggerParam(1, "name")] private string boolName { get { return GetParamValue<string>(1); } }
        [TriggerParam(2, "value")] private bool boolValue { get { return GetParamValue<bool>(2); } }
        
        [Inject] public IGameObjectService<BuildingModel> buildingGameObjectService { get; set; }
        
        public override IEnumerator Execute()
        {
            // The injected service maps the building model to its scene object, and the view
            // component on that object exposes the animator.
            GameObject buildingGameObject = buildingGameObjectService.GetGameObject(building);
            BuildingView buildingView = buildingGameObject.GetComponent<BuildingView>();
            
            // The bool name must match a parameter defined on the animator, since SetBool looks it
            // up by name.
            buildingView.animator.SetBool(boolName, boolValue);
            
            yield break;
        }
    }
}
