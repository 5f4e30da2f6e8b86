/*
 * Binds the generic Spark node output slot to TileModel values.
 */
namespace RalveZa.Spark.Data
{
	public class TileModelOutputSlot : SparkNodeOutputSlot<TileModel>
	{
	}
}
