/*
 * Binds the generic Spark node input slot to int values.
 */
namespace RalveZa.Spark.Data
{
	public class IntInputSlot : SparkNodeInputSlot<int>
	{
	}
}
