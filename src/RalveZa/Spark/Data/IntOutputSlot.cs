/*
 * Binds the generic Spark node output slot to int values.
 */
namespace RalveZa.Spark.Data
{
	public class IntOutputSlot : SparkNodeOutputSlot<int>
	{
	}
}
