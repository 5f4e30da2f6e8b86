/*
 * Exposes a brick button's model view and input detector, passing the tap-animation flag straight
 * through to the brick model.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa {
	public class BrickButtonView : View {

        public BrickModelView brickModel;
        public InputDetectable button;



        public bool tapAnimsEnabled {
            get {
                return brickModel.tapAnimsEnabled;
            }

            set {
                brickModel.tapAnimsEnabled = value;
            }
        }
	}

}
