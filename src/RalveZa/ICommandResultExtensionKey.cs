namespace RalveZa
{
	/// <summary>
	/// Untyped base of CommandResultExtensionKey, so keys of any type share one dictionary.
	/// </summary>
	public interface ICommandResultExtensionKey
	{
	}
}
