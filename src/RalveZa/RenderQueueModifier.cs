/*
 * Keeps the render queue of this object's child renderer materials in step with an NGUI widget's
 * draw call. It sits one step in front of or behind that draw call, or uses customQueue when there
 * is no widget or draw call. It runs every FixedUpdate, in edit mode as well, and only writes the
 * materials when the computed queue changes.
 */
using UnityEngine;

namespace RalveZa
{
    [ExecuteInEditMode]
    public class RenderQueueModifier : MonoBehaviour
    {
        public int customQueue = 3000;
        public UIWidget targetWidget;
        public RenderType renderType;
    
        public enum RenderType
        {
            FRONT,
            BACK,
        }
    
        /// <summary>
        /// Collected once in Awake, so renderers added to the hierarchy later are not updated.
        /// </summary>
        private Renderer[] _renderers;
        /// <summary>
        /// Starts at 0, so the first nonzero queue is always applied.
        /// </summary>
        private int _lastQueue;
    
    
        void Awake()
        {
            _renderers = GetComponentsInChildren<Renderer>();
        }
    
        void FixedUpdate()
        {
            int newQueue = customQueue;
            if (targetWidget != null && targetWidget.drawCall != null)
            {
                newQueue = targetWidget.drawCall.renderQueue;
                // Example: a draw call queue of 3000 gives 3001 for FRONT and 2999 for BACK.
                newQueue += renderType == RenderType.FRONT ? 1 : -1;
            }
        
            // lazy
            if (_lastQueue != newQueue)
            {
                _lastQueue = newQueue;
                foreach (Renderer rend in _renderers)
                {
                    // In play mode Renderer.material gives each renderer its own material
                    // instance. In edit mode sharedMaterial is written instead, which changes the
                    // material asset for every renderer that uses it.
                    if (Application.isPlaying)
                    {
                        if (rend.material != null)
                        {
                            rend.material.renderQueue = _lastQueue;
                        }
                    }
                    else
                    {
                        if (rend.sharedMaterial != null)
                        {
                            rend.sharedMaterial.renderQueue = _lastQueue;
                        }
                    
                    }
                }
            }
        }
    }
}
