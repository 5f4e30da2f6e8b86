/*
 * Attribute tagging an action node class with a string id.
 */
using System;

namespace RalveZa.Spark.Data
{
	public class SparkActionNodeAttribute : Attribute, INamedAttribute
	{
		public SparkActionNodeAttribute(string name)
		{
			id = name;
		}

		public string id { get; private set;}
	}
}
