namespace RalveZa
{
    /// <summary>
    /// The local player's turn of a synchronized match: driven by the entity selection like any
    /// local turn, whose controller already sends each completed command to the other device.
    /// </summary>
    public class SyncSenderPlayerController : EntitySelectionPlayerController
    {
    }
}
