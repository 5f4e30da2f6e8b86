namespace RalveZa
{
    public enum ObjectiveState
    {
        /// <summary>
        /// Incomplete is zero, so it is the default objective state.
        /// </summary>
        Incomplete,
        Complete,
        Failed
    }

    public enum ObjectiveProgressType
    {
        TrueFalse,
        Counter,
        Countdown
    }
}
