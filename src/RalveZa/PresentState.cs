namespace RalveZa
{
    /// <summary>
    /// Enumerates the uninitialized, presenting, presented, hiding and hidden states.
    /// </summary>
    public enum PresentState
    {
        Uninitialized,
        Presenting,
        Presented,
        Hiding,
        Hidden
    }
}
