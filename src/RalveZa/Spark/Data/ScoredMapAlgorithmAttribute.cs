/*
 * Attribute tagging a scored-map algorithm class with a string id.
 */
using System;

namespace RalveZa.Spark.Data
{
	public class ScoredMapAlgorithmAttribute : Attribute, INamedAttribute
	{
		public ScoredMapAlgorithmAttribute(string id)
		{
			this.id = id;
			}

		public string id { get; private set; }
	}
}
