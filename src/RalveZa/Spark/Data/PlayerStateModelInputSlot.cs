/*
 * Binds the generic Spark node input slot to PlayerStateModel values.
 */
namespace RalveZa.Spark.Data
{
	public class PlayerStateModelInputSlot : SparkNodeInputSlot<PlayerStateModel>
	{
	}
}
