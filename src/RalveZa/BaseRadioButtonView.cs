/*
 * Turns the BasicButtonView on the same object into a selectable option. A click dispatches
 * OnClickedSignal and then calls Select(true), which marks the button selected and unblurred and
 * raises both onSelectedSignal and the OnSelected callback. Deselect reverses the visual state
 * without firing anything. Both paths call the OnToggle hook and set isDirty, so Update runs
 * UpdateValues once on the next frame and clears the flag.
 */
namespace RalveZa
{
    using System;
    using strange.extensions.mediation.impl;
    using UnityEngine;
    using strange.extensions.signal.impl;
    
    [RequireComponent(typeof(BasicButtonView))]
    public class BaseRadioButtonView : View
    {
        private BasicButtonView _button;
        
        public readonly Signal<BaseRadioButtonView> OnClickedSignal = new Signal<BaseRadioButtonView>();
        
		public readonly Signal<BaseRadioButtonView> onSelectedSignal = new Signal<BaseRadioButtonView>();

        public Action<BaseRadioButtonView> OnSelected { get; set; }
        
        public bool isDirty = true;

        /// <summary>
        /// Looked up on first use and cached. RequireComponent makes Unity add the button when this
        /// view is added.
        /// </summary>
        public BasicButtonView baseButton
        {
            get
            {
                if (this._button == null)
                {
                    this._button = this.GetComponent<BasicButtonView>();
                }

                return this._button;
            }
        }

        public UIWidget widget
        {
            get { return this.baseButton.widget; }
        }

        protected override void Awake()
        {
            // The click listener is attached only in play mode, and OnDestroy removes it under the
            // same check, so the add and remove stay paired.
            if (Application.isPlaying)
            {
                this.baseButton.onClickedSignal.AddListener(this.OnButtonClicked);
            }
            
            base.Awake();
        }
        
        protected virtual void OnEnable()
        {
            isDirty = true;
        }

        protected override void OnDestroy()
        {
            if (Application.isPlaying)
            {
                this.baseButton.onClickedSignal.RemoveListener(this.OnButtonClicked);
            }
            base.OnDestroy();
        }

        protected virtual void OnButtonClicked(BasicButtonView button)
        {
            this.OnClickedSignal.Dispatch(this);

            this.Select(true);
        }

        protected virtual void OnToggle()
        {
        }

        public virtual void Select(bool fireEvents = false)
        {
            this.baseButton.SetButtonSelected(true);
            this.baseButton.SetButtonBlurred(false);
            isDirty = true;

            this.OnToggle();

            // With fireEvents false only the visuals change, and no signal or callback is raised.
            if (fireEvents)
            {
                this.onSelectedSignal.Dispatch(this);
            }

            if (this.OnSelected != null && fireEvents)
            {
                this.OnSelected(this);
            }
        }

        public virtual void Deselect()
        {
            this.baseButton.SetButtonSelected(false);
            this.baseButton.SetButtonBlurred(true);
            isDirty = true;

            this.OnToggle();
        }

        public virtual void UpdateValues()
        {
            
        }

        protected virtual void Update()
        {
            if (isDirty)
            {
                UpdateValues();
                isDirty = false;
            }
        }
    }
}
