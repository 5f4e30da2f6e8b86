/*
 * Turns a typed action param key into an output slot setup of the same type, named after the key.
 */
namespace RalveZa.Spark.Data
{
	public class SparkActionNodeOutputSlotSetup<T> : ISparkActionNodeOutputSlotSetup
	{
		private SparkActionParamKey<T> key;

		public SparkActionNodeOutputSlotSetup(SparkActionParamKey<T> key)
		{
			this.key = key;
		}

		public SparkNodeOutputSlotSetup GetOutputSlot()
		{
			return new SparkNodeOutputSlotSetup<T>(key.name);
		}
	}
}
