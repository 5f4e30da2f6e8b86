/*
 * Anything whose anchors refresh under DefaultButtonView's indent sizing logic.
 */
namespace RalveZa
{
public interface IAnchorsUpdatable
{
		void UpdateAnchorsWithSizing(DefaultButtonView.IndentSizingLogic sizingLogic);
}
}
