/*
 * Adds a ReactiveProperty through which a provider publishes its loaded items.
 */
using UniRx;

namespace RalveZa
{
    public partial interface IReactiveItemInventoryDataProvider<T>: IInventoryDataProvider
    {
        ReactiveProperty<T> reactiveItems { get; }
    }
}
