/*
 * Base for button views that dispatch a signal chosen by a subclass when the sibling
 * BasicButtonView is clicked. The button is fetched lazily from the same GameObject and refreshed
 * on first access. Awake subscribes to its click signal and OnDestroy unsubscribes, and clicks
 * arriving while this component is inactive or disabled are dropped.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.signal.api;

namespace RalveZa {
    [RequireComponent(typeof(BasicButtonView))]
    public abstract class SignalFiringButtonView : View  {

        private BasicButtonView _button;
        public BasicButtonView button {
            get {
                if(_button == null) {
                    _button = GetComponent<BasicButtonView>();
                    // UpdateValues runs only on the access that first caches the component.
                    _button.UpdateValues();
                }

                return _button;
            }
        }

        public abstract IBaseSignal pressedSignal {
            get;
        }
     
        protected override void Awake()
        {
            base.Awake();

            button.onClickedSignal.AddListener(OnPressedSignal);
        }

        protected virtual void OnPressedSignal(BasicButtonView input)
        {
            if(isActiveAndEnabled)
                pressedSignal.Dispatch();
        }

        protected override void OnDestroy()
        {
            button.onClickedSignal.RemoveListener(OnPressedSignal);

            base.OnDestroy();
        }
    }

}
