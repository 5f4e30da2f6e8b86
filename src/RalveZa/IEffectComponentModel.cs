namespace RalveZa
{
	/// <summary>
	/// Marks a component as an effect on its unit; UnitModel.GetEffectComponents collects them.
	/// </summary>
	public interface IEffectComponentModel
	{
	}
}
