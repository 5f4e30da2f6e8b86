namespace RalveZa
{

    /// <summary>
    /// Updates objectives when a match completes.
    /// </summary>
    public interface IObjectivesService
    {
        /// <summary>
        /// Update achievement progress for local user upon match completion.
        /// </summary>
        /// <param name="matchModel">Match match resolution results.</param>
        void HandleMatchCompletion(MatchModel matchModel);
    }
}
