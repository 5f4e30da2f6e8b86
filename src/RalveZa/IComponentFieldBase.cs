namespace RalveZa
{
	/// <summary>
	/// Untyped base of ComponentFieldBase, so fields of any value type share one lookup.
	/// </summary>
	public interface IComponentFieldBase
	{
	}
}
