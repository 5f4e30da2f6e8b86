/*
 * Per-unit visual configuration serialized on the prefab: the mesh parts, the renderers used as
 * shadow meshes, the bounding box that sizes the outline pulse, and the garage and match animator
 * override controllers. sharedMaterials is a property, so Unity does not serialize it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace RalveZa
{
    [Serializable]
    public class UnitVisualSettingsVO
    {
        [Tooltip("A visual part is each separate mesh for this unit (most have 1)")]
        public List<UnitVisualPartInfo> visualParts;

        public List<Renderer> shadowMeshRenderers;

        public Bounds boundingBox;
        public AnimatorOverrideController garageAnimController;
        public AnimatorOverrideController matchAnimController;

        public Material[] sharedMaterials { get; set; }
    }
}
