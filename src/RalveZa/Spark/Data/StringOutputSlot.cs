/*
 * Binds the generic Spark node output slot to string values.
 */
namespace RalveZa.Spark.Data
{
	public class StringOutputSlot : SparkNodeOutputSlot<string>
	{
	}
}
