/*
 * Base for per-unit component visuals: Init stores the owning unit's view and object for
 * subclasses, and the view-mode and sync hooks do nothing unless a subclass overrides them.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{

    public abstract class ComponentVisual:MonoBehaviour
    {
        protected GameObject unitGO;
        protected UnitView unitView;
        
        protected ComponentVisual() {}
        
        public abstract ComponentType GetComponentType();
            
        /// <summary>
        /// Subclass hooks read unitView, so this must run before they do.
        /// </summary>
        public virtual void Init(UnitView unitView, GameObject unitGO)
        {
            this.unitGO = unitGO;
            this.unitView = unitView;
        }

        public virtual void OnPreViewMode(bool isGhostUnit)
        {
            
        }
        
        public virtual IEnumerator OnSync(ComponentResult componentResult)
        {
            yield break;
        }

    }
}
