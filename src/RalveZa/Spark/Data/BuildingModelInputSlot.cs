/*
 * Binds the generic Spark node input slot to BuildingModel values.
 */
namespace RalveZa.Spark.Data
{
	public class BuildingModelInputSlot : SparkNodeInputSlot<BuildingModel>
	{
	}
}
