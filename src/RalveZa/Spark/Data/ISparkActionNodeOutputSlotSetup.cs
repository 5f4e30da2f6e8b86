/*
 * Implementers hand back their output slot setup from GetOutputSlot.
 */
using Newtonsoft.Json;

namespace RalveZa.Spark.Data
{
    public interface ISparkActionNodeOutputSlotSetup
    {
        SparkNodeOutputSlotSetup GetOutputSlot(); 
    }
}
