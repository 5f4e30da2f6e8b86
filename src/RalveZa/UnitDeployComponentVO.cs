/*
 * Deployment settings for a unit: a range plus flags for being active, attacking and loading after
 * deploy, deploying onto enemies and using path finding. It is wrapped in a
 * UnitDeployComponentModel.
 */
namespace RalveZa
{
    public class UnitDeployComponentVO : ComponentVO
    {
        public int deploy_range;
        public bool active_after_deploy;
        public bool can_attack_on_deploy;
        public bool can_load_on_deploy;
        public bool deploy_on_enemy;
        public bool use_path_finding;

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new UnitDeployComponentModel(this);
        }
    }
}
