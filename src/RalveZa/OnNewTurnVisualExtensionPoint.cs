namespace RalveZa
{
	/// <summary>
	/// Visual steps played after a new turn starts, once its model result is in (StartNewTurnVisualPlayerCommand).
	/// </summary>
	public class OnNewTurnVisualExtensionPoint : VisualExtensionPoint
	{
	}
}
