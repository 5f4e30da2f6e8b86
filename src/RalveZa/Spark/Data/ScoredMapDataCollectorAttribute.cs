/*
 * Attribute tagging a data collector class with a string id.
 */
using System;

namespace RalveZa.Spark.Data
{
	public class ScoredMapDataCollectorAttribute : Attribute, INamedAttribute
	{
		public ScoredMapDataCollectorAttribute(string id)
		{
			this.id = id;
			}

		public string id { get; private set; }
	}
}
