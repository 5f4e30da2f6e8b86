using UniRx;
using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// TItemType must be a reference type, so reactiveItems can hold null.
	/// </summary>
	public interface IReactiveItemInventoryDataProvider<TItemType> : IInventoryDataProvider where TItemType : class
	{
		ReactiveProperty<TItemType> reactiveItems { get; }
		List<string> itemIds { get; }
	}
}
