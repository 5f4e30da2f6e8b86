/*
 * Describes a node's output slot by name and type. The default name "Result" matches the one
 * SparkNode<T> uses.
 */
using System;

namespace RalveZa.Spark.Data
{

	public abstract class SparkNodeOutputSlotSetup
	{
		public string name;

		protected SparkNodeOutputSlotSetup(string name)
		{
			this.name = name;
		}

		public abstract Type GetOutputSlotType();
	}

	public class SparkNodeOutputSlotSetup<T> : SparkNodeOutputSlotSetup
	{
		public SparkNodeOutputSlotSetup(string name = "Result") : base(name)
		{
		}

		public override Type GetOutputSlotType()
		{
			return typeof(T);
		}
	}
}
