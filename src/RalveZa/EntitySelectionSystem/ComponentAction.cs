/*
 * Base for the per-component actions of a selected unit. Setup stores the shared controller.
 * IsAssociatedComponent both tests a component's type and, on a match, binds it as
 * associatedComponent, so subclasses that read associatedComponent in Init rely on a successful
 * match first.
 */
namespace RalveZa.EntitySelectionSystem {
    public class ComponentAction<TAssociatedComponent> : IComponentAction where TAssociatedComponent : ComponentModel {
        protected UnitActionSystemController blackboard;
        protected TAssociatedComponent associatedComponent;

        public ComponentAction() { }

        public virtual void Setup(UnitActionSystemController mngrs) {
            blackboard = mngrs;
        }

        public virtual void Init() { }

        public virtual void CleanUp() { }

        public bool IsAssociatedComponent(ComponentModel comp) {
            bool isAssociated = comp is TAssociatedComponent;
            if (isAssociated) {
                associatedComponent = (TAssociatedComponent)comp;
            }
            return isAssociated;
        }
    }
}
