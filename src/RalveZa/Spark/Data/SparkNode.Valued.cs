/*
 * Typed node base in which every subclass has one output slot, named "Result" and of type T, whose
 * value comes from GetValue.
 */
using UnityEngine;

namespace RalveZa.Spark.Data {
    public abstract class SparkNode<T> : SparkNode {

        protected SparkNode() {
        }

        public override SparkNodeOutputSlotSetup GenerateOutputSlot() {
            return new SparkNodeOutputSlotSetup<T>( "Result" );
        }

        public abstract T GetValue();
    }
}
