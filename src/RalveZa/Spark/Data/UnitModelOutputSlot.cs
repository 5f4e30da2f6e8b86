/*
 * Binds the generic Spark node output slot to UnitModel values.
 */
namespace RalveZa.Spark.Data
{
	public class UnitModelOutputSlot : SparkNodeOutputSlot<UnitModel>
	{
	}
}
