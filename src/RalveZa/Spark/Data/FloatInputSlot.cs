/*
 * Binds the generic Spark node input slot to float values.
 */
namespace RalveZa.Spark.Data
{
	public class FloatInputSlot : SparkNodeInputSlot<float>
	{
	}
}
