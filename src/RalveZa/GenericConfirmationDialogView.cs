/*
 * Shows a modal dialog with a title, optional body text and either Yes/No or Ok buttons, and
 * reports the pressed button through a callback. Setup fills the labels, switches which buttons
 * are active and stores the callback. Start wires each assigned button's click signal to
 * OnButtonClicked and installs Filter on the injected input service. A click invokes the callback
 * once and destroys the dialog object, and its OnDestroy then clears the input filter.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System;

namespace RalveZa
{
    public class GenericConfirmationDialogView : View
    {
        [SerializeField] private LocalizedLabel m_titleLabel;
        [SerializeField] private LocalizedLabel m_textLabel;
        public InputDetectable m_yesButton;
        [SerializeField] private LocalizedLabel m_yesLabel;
        public InputDetectable m_noButton;
        [SerializeField] private LocalizedLabel m_noLabel;
        public InputDetectable m_okButton;
        [SerializeField] private LocalizedLabel m_okLabel;

        private Action<DialogResult> callback;

        [Inject]
        public IInputService inputService { get; set; }

        protected override void Start()
        {
            base.Start();
            // The Yes and No listeners are registered only when both buttons are assigned, so a
            // prefab with just one of them gets no Yes/No handling.
            if (m_yesButton != null && m_noButton != null)
            {
                m_yesButton.inputClickSignal.AddListener((input) => OnButtonClicked(DialogResult.Yes));
                m_noButton.inputClickSignal.AddListener((input) => OnButtonClicked(DialogResult.No));
            }
            if (m_okButton != null)
            {
                m_okButton.inputClickSignal.AddListener((input) => OnButtonClicked(DialogResult.Ok));
            }

            inputService.SetInputFilter(Filter);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            inputService.ClearCurrentFilter();
        }

        /// <summary>
        /// Returns false for any assigned button and for the dialog's own object, and true for
        /// every other object.
        /// </summary>
        bool Filter(GameObject gameObject)
        {
            if (m_yesButton != null && gameObject == m_yesButton.gameObject)
            {
                return false;
            }

            if (m_noButton != null && gameObject == m_noButton.gameObject)
            {
                return false;
            }

            if (m_okButton != null && gameObject == m_okButton.gameObject)
            {
                return false;
            }

            return this.gameObject != gameObject;
        }

        /// <summary>
        /// The callback runs before Destroy, so it still sees the dialog alive. Unity carries out
        /// Destroy at the end of the frame, and OnDestroy then clears the input filter.
        /// </summary>
        void OnButtonClicked(DialogResult result)
        {
            if (callback != null)
            {
                callback(result);
            }

            Destroy(this.gameObject);
        }

        public void SetButtonKeys(string yesKey, string noKey)
        {
            m_yesLabel.SetLabel(yesKey);
            m_noLabel.SetLabel(noKey);
        }

        public void SetButtonKeys(string okKey)
        {
            m_okLabel.SetLabel(okKey);
        }

        public void Setup(string titleKey, string textKey, DialogType dType, Action<DialogResult> resultCallback)
        {
            m_titleLabel.SetLabel(titleKey);

            if(m_textLabel != null) {
                m_textLabel.SetLabel(textKey);
            }

            // For YesNo the yes and no buttons must be assigned while Ok may be null, and for Ok
            // the reverse holds. Any other DialogType leaves button activation unchanged.
            if(dType == DialogType.YesNo) {
                m_yesButton.gameObject.SetActive(true);
                m_noButton.gameObject.SetActive(true);

                if(m_okButton != null) {
                    m_okButton.gameObject.SetActive(false);
                }
            }
            else if(dType == DialogType.Ok) {
                if(m_yesButton != null) {
                    m_yesButton.gameObject.SetActive(false);
                }

                if(m_noButton != null) {
                    m_noButton.gameObject.SetActive(false);
                }

                m_okButton.gameObject.SetActive(true);
            }            

            callback = resultCallback;
        }
    }
}
