/*
 * Whether a slot holds a single value or a list of values.
 */
using Newtonsoft.Json;
using RalveZa.TriggerSystem.Impl.Events;

namespace RalveZa.Spark.Data
{
    public enum SlotMultiplicityType
    {
        SingleValue,
        ListOfValues,
    }
}
