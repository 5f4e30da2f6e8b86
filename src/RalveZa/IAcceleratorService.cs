/*
 * Contract for accelerators grouped by EAcceleratorType. It builds the accelerator data and
 * products and adds bought items. For each type it reports whether an accelerator is active, its
 * modifier, and the longest time left and the latest end time.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public interface IAcceleratorService
    {
        void Init();

        void RebuildAcceleratorData();

        List<ProductEntryVO> GetAcceleratorProducts();

        ProductEntryVO GetInstantBuyAccelerator(EAcceleratorType type);

        void AddAccelerators(List<ItemVO> items);

        Dictionary<string, Accelerator> GetAccelerators(EAcceleratorType type);
        
        bool IsActive(EAcceleratorType type);
        
        float GetModifier(EAcceleratorType type);
        
        long GetLongestTimeLeft(EAcceleratorType type);

        long GetLongestEndTime(EAcceleratorType type);
    }
}
