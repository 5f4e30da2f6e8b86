/*
 * Scene-level references that UISceneMediator hands to the navigation, fade, tap-input and prefab
 * services.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
    public class UISceneView : View
    {
        public UINavigationController navigationController;
        public InputDetectable tapGiantCollider;
        public GameObject persistentContainer;
        public Component mainView;
        public UIPanel fadeToBlackPanel;
    }
}
