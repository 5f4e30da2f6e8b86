/*
 * Binds the generic Spark node output slot to lists of UnitModel.
 */
using System.Collections.Generic;

namespace RalveZa.Spark.Data
{
	public class ListUnitModelOutputSlot : SparkNodeOutputSlot<List<UnitModel>>
	{
	}
}
