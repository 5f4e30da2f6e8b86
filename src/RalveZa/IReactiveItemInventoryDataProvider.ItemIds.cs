using UniRx;
using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// T must be a reference type, so reactiveItems can hold null.
	/// </summary>
	public partial interface IReactiveItemInventoryDataProvider<T> : IInventoryDataProvider where T : class
	{
		List<string> itemIds { get; }
	}
}
