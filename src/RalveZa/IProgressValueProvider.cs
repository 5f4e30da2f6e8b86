namespace RalveZa
{
    /// <summary>
    /// Supplies a progress value for display.
    /// </summary>
    public interface IProgressValueProvider
    {
        /// <summary>
        /// Gets the current progress.
        /// </summary>
        /// <returns>The progress.</returns>
        float GetProgress();
    }
}
