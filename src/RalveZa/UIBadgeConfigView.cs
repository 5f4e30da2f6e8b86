/*
 * Inspector-set data for one badge slot, read by UIBadgeConfigMediator to register the badge and
 * set its sorting order.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class UIBadgeConfigView : View
    {
        public bool autoAdd;
        public string badgeType;
        public GameObject badgePosition;
        public string prefab;

        public RendererLayerOrder rendererLayerOrder;
        public int renderLayerOrderBase = 20;
    }
}
