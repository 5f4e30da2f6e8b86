using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// Value provider: whether the user owns a keycard (the tutorial's ftue_complete), as the inventory tells it.
    /// </summary>
    [TriggerAction("KeycardExists", "Keycard exists", "Inventory", "Whether the user owns a keycard.", "    whether keycard ({0}) exists")]
    public class KeycardExistsValueProvider : TriggerValue<bool>
    {
        [Inject]
        public IInventoryService inventoryService { get; set; }

        [TriggerParam(0, "Keycard")]
        private string keycardId
        {
            get { return GetParamValue<string>(0); }
        }

        public override bool GetValue()
        {
            return inventoryService.KeycardExists(keycardId);
        }
    }
}
