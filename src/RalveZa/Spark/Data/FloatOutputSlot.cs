/*
 * Binds the generic Spark node output slot to float values.
 */
namespace RalveZa.Spark.Data
{
	public class FloatOutputSlot : SparkNodeOutputSlot<float>
	{
	}
}
