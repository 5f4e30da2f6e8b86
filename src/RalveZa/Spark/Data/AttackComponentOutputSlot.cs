/*
 * Binds the generic Spark node output slot to AttackComponentModel values.
 */
namespace RalveZa.Spark.Data
{
	public class AttackComponentOutputSlot : SparkNodeOutputSlot<AttackComponentModel>
	{
	}
}
