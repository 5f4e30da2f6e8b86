/*
 * Binds the generic Spark node input slot to string values.
 */
namespace RalveZa.Spark.Data
{
	public class StringInputSlot : SparkNodeInputSlot<string>
	{
	}
}
