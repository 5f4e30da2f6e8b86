/*
 * Holds inspector settings only: a border container, corner and side prefabs, map dimensions
 * between 2 and 32, and a border toggle.
 */
using UnityEngine;

namespace RalveZa
{
    public class VRVisuals : MonoBehaviour
    {
        public Transform borderContainer;

        public GameObject borderCornerPrefab;
        public GameObject borderSidePrefab;

        [Range(2, 32)]
        public int mapWidth  = 16;
        [Range(2, 32)]
        public int mapHeight = 16;

        public bool createBorder = true;

    }
}
