/*
 * Base for the selection-system managers: Setup stores the shared controller as blackboard, and
 * Init and CleanUp run the overridable AddListeners and RemoveListeners hooks. Subclasses read
 * blackboard in their hooks, so Setup comes first.
 */
namespace RalveZa.EntitySelectionSystem
{
    using UnityEngine;


    public abstract class MoveOrActionManager : MonoBehaviour
    {
        protected UnitActionSystemController blackboard;

        protected MoveOrActionManager() : base()
        {
        }

        public virtual void Setup(UnitActionSystemController bb)
        {
            blackboard = bb;
        }

        public virtual void Init()
        {
            AddListeners();
        }

        protected virtual void AddListeners()
        {
        }

        public virtual void CleanUp()
        {
            RemoveListeners();
        }

        protected virtual void RemoveListeners()
        {
        }
    }
}
