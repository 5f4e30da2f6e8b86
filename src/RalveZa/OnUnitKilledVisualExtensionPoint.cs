namespace RalveZa
{
	/// <summary>
	/// Visual steps played when a unit is killed (DestroyUnitVisualHelperService).
	/// </summary>
	public class OnUnitKilledVisualExtensionPoint : VisualExtensionPoint
	{
	}
}
