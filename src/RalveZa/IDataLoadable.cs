using strange.extensions.promise.impl;

namespace RalveZa
{
	/// <summary>
	/// Gets the raw string of a game's data.
	/// </summary>
	public interface IDataLoadable
	{
		/// <summary>
		/// Returns a promise, so the raw string arrives later. Parse likewise resolves its result
		/// asynchronously.
		/// </summary>
		Promise<string> Load();
	}

	/// <summary>
	/// Parses the raw string loaded from <see cref="IDataLoadable"/>.
	/// </summary>
	/// <typeparam name="T">The return type of the result after Parsing, defined during <see cref="MatchDataContainer"/>.</typeparam>
	public interface IDataParsable<T>
	{
		Promise<T> Parse(string rawData);
	}
}
