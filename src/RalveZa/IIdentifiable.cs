namespace RalveZa
{
	/// <summary>
	/// An object which can be identified by a specific Id.
	/// </summary>
	public interface IIdentifiable
	{
		/// <summary>
		/// The id is settable, so it may change after creation.
		/// </summary>
		string id { get; set; }
	}
}
