/*
 * Binds the generic Spark node output slot to PlayerStateModel values.
 */
namespace RalveZa.Spark.Data
{
	public class PlayerStateModelOutputSlot : SparkNodeOutputSlot<PlayerStateModel>
	{
	}
}
