/*
 * Holds the turntable's gesture target and records the scene it drives, noting whether that scene
 * is a GarageSceneView.
 */
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class UnitCustomizationTurntableInputView : View
    {
        public GestureDetectable gestureDetectable;
        public IUnitCustomizationScene scene { get; private set; }
        public bool isSensoGarage { get; private set; }

        public void Init(IUnitCustomizationScene scene)
        {
            this.scene = scene;
            isSensoGarage = scene is GarageSceneView;
        }
    }
}
