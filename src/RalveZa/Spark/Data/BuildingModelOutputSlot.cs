/*
 * Binds the generic Spark node output slot to BuildingModel values.
 */
namespace RalveZa.Spark.Data
{
	public class BuildingModelOutputSlot : SparkNodeOutputSlot<BuildingModel>
	{
	}
}
