/*
 * Holds the garage's input sources and click layer mask. A scene click casts a ray from the garage
 * camera through the last NGUI touch position.
 */
using UnityEngine;

namespace RalveZa
{
    public class GarageSceneInputView : strange.extensions.mediation.impl.View
    {
        public LayerMask garageSceneMask;
        public InputDetectable inputDetectable;
        public GestureDetectable gestureDetectable;

        public void OnSceneClick(InputDetectable input)
        {
            Ray screenRay = BackgroundScenes.sensoGarage.garageCamera.ScreenPointToRay(UICamera.lastTouchPosition);

            RaycastHit raycastHit;
            // Only colliders on garageSceneMask within 100 units are considered, and the nearest
            // hit wins.
            bool hit = Physics.Raycast(screenRay, out raycastHit, 100.0f, garageSceneMask);
            if (hit)
            {
                GameObject hitGO = raycastHit.collider.gameObject;
                // DontRequireReceiver means a hit object without an OnClick method is silently
                // ignored.
                hitGO.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
