/*
 * Binds the generic Spark node input slot to TileModel values.
 */
namespace RalveZa.Spark.Data
{
	public class TileModelInputSlot : SparkNodeInputSlot<TileModel>
	{
	}
}
