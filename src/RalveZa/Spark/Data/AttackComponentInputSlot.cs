/*
 * Binds the generic Spark node input slot to AttackComponentModel values.
 */
namespace RalveZa.Spark.Data
{
	public class AttackComponentInputSlot : SparkNodeInputSlot<AttackComponentModel>
	{
	}
}
