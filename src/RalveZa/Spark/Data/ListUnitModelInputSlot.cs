/*
 * Binds the generic Spark node input slot to lists of UnitModel.
 */
using System.Collections.Generic;

namespace RalveZa.Spark.Data
{
	public class ListUnitModelInputSlot : SparkNodeInputSlot<List<UnitModel>>
	{
	}
}
