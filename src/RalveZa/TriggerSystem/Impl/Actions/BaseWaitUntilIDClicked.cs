using System.Collections;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Waits until a UI element with a TriggerIDComponent is pressed and IsCorrectID accepts its id.
    /// When exclusive, input reaches no other element with a trigger id while it waits.
    /// </summary>
    public abstract class BaseWaitUntilIDClicked : TriggerAction
    {
        [Inject]
        public UITriggerPressedSignal uiTriggerPressedSignal { get; set; }

        [Inject]
        public IInputService inputService { get; set; }

        protected abstract bool exclusive { get; }

        private bool clicked;
        private bool filtering;

        protected abstract bool IsCorrectID(string id);

        public override IEnumerator Execute()
        {
            clicked = false;
            filtering = exclusive;
            if (filtering)
            {
                inputService.SetInputFilter(InputFilter);
            }

            uiTriggerPressedSignal.AddListener(OnTriggerPressed);
            while (!clicked)
            {
                yield return null;
            }
            EndWait();
        }

        /// <summary>
        /// The trigger runs no more of Execute once it stops an action, so the wait ends here.
        /// </summary>
        public override void Stop()
        {
            clicked = true;
            EndWait();
        }

        private void EndWait()
        {
            uiTriggerPressedSignal.RemoveListener(OnTriggerPressed);
            if (filtering)
            {
                filtering = false;
                inputService.ClearCurrentFilter(InputFilter);
            }
        }

        private void OnTriggerPressed(string id)
        {
            if (IsCorrectID(id))
            {
                clicked = true;
            }
        }

        /// <summary>
        /// True filters the object out.
        /// </summary>
        private bool InputFilter(GameObject go)
        {
            TriggerIDComponent triggerID = go.GetComponent<TriggerIDComponent>();
            return triggerID != null && !IsCorrectID(triggerID.id);
        }
    }
}
