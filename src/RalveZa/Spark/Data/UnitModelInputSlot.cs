/*
 * Binds the generic Spark node input slot to UnitModel values.
 */
namespace RalveZa.Spark.Data
{
	public class UnitModelInputSlot : SparkNodeInputSlot<UnitModel>
	{
	}
}
