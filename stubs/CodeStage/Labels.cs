// Stand-in for Advanced FPS Counter's label corners (Labels.LabelAnchor), reached through
// CodeStage.AdvancedFPSCounter as the game's settings write it.
namespace CodeStage.AdvancedFPSCounter
{
    public static class Labels
    {
        public enum LabelAnchor
        {
            UpperLeft,
            UpperRight,
            LowerLeft,
            LowerRight,
            UpperCenter,
            LowerCenter
        }
    }
}
