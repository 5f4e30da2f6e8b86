/*
 * Shows or hides the view's listed objects depending on whether the inventory holds the view's
 * named keycard. The check runs once when config is ready and again each time a local keycard is
 * created.
 */
using UnityEngine;


namespace RalveZa
{
    public class ActivateBasedOnKeycardMediator : ListenerMediator
    {
        [Inject]
        public ActivateBasedOnKeycardView view { get; set; }

        [Inject]
        public IInventoryService inventoryService { get; set; }

        [Inject]
        public LocalKeycardCreatedSignal localKeycardCreatedSignal { get; set; }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();

            RunActivation(string.Empty);
        }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            localKeycardCreatedSignal.AddListener(RunActivation);
        }

        /// <summary>
        /// The signal's id argument is ignored; each object gets its own call to KeycardExists with
        /// the same keycard name.
        /// </summary>
        private void RunActivation(string id)
        {
            foreach (GameObject item in view.objectsToActivate)
            {
                item.SetActive(inventoryService.KeycardExists(view.keycardName));
            }
        }
    }
}
