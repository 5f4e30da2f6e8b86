/*
 * Defines unit sorting data that is available after initialization with a completion callback.
 */
using System;

namespace RalveZa
{
    public interface IUnitSortingDataProvider
    {
        void Init(Action completeCallback);
        UnitSortingVO sortingData { get; }
    }
}
