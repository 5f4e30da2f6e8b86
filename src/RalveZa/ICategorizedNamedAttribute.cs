namespace RalveZa
{
	/// <summary>
	/// A named attribute that also files its type under a category.
	/// </summary>
	public interface ICategorizedNamedAttribute : INamedAttribute
	{
		string category { get; }
	}
}
