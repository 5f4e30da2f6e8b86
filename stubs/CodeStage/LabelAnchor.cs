// Stand-in for Advanced FPS Counter's label corners (CodeStage.AdvancedFPSCounter.Labels.LabelAnchor).
namespace CodeStage.AdvancedFPSCounter.Labels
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
