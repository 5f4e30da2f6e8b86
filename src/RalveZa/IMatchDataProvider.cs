using System;
using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// Provides access to a single database.
	/// </summary>
	public interface IMatchDataProvider<TItemData> : IEnumerable<TItemData>
	{
        void Init(Action completeCallback = null);
		/// <summary>
		/// Enumerable and also keyed by string. Use ContainsKey or TryGetValue when a key may be
		/// absent.
		/// </summary>
		TItemData this[string key] { get; }
		bool ContainsKey(string key);
		bool TryGetValue(string key, out TItemData item);
        void Verify();
	}
}
