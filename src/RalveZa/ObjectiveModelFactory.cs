namespace RalveZa
{
    public enum ObjectiveState
    {
        /// <summary>
        /// Incomplete is zero, so it is the default objective state.
        /// </summary>
        Incomplete,
        Complete,
        Failed,
        // The objectives service reads a completed objective under this name.
        VALID = Complete
    }

    public enum ObjectiveProgressType
    {
        TrueFalse,
        Counter,
        Countdown
    }
}
