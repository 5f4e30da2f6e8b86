/*
 * Describes an input slot before it is created: its name, its multiplicity and its element type,
 * which the generic subclass reports as typeof(T).
 */
using System;

namespace RalveZa.Spark.Data
{

	public abstract class SparkNodeInputSlotSetup
	{

		public string name { get; protected set; }

		public SlotMultiplicityType multiplicty { get; protected set; }

		public SparkNodeInputSlotSetup(string name, SlotMultiplicityType multiplicty)
		{
			this.name = name;
			this.multiplicty = multiplicty;
		}
		public abstract Type GetInputSlotType();
	}

	public class SparkNodeInputSlotSetup<T> : SparkNodeInputSlotSetup
	{
		public SparkNodeInputSlotSetup(string name, SlotMultiplicityType multiplicty) : base(name, multiplicty)
		{
		}

		public override Type GetInputSlotType()
		{
			return typeof(T);
		}
	}
}
