/*
 * Describes one mesh part of a unit: its ambient-occlusion texture, material, transform and mesh.
 * Unity serializes the fields, but the animator wrapper is a property, which Unity does not
 * serialize, so it is assigned at runtime.
 */
using UnityEngine;
using System;

namespace RalveZa
{
    [Serializable]
    public class UnitVisualPartInfo
    {
        public Texture2D aoTexture;
        public Material material;
        public Transform transform;
        public Mesh mesh;

        public UnitVisualPartInfo()
        {
            
        }
        public TurboAnimatorWrapper animator { get; set; }
    }
}
