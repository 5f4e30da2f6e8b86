/*
 * Typed output slot whose value is either an override copied from action params under the slot's
 * name, or computed by its parent node's GetValue. Either way, the result is also stored in
 * generatedValue.
 */
using System;
using RalveZa.Spark.Impl;

namespace RalveZa.Spark.Data {
    public class SparkNodeOutputSlot<T> : BaseSparkNodeOutputSlot {
        T value;
        bool overrideSet = false;
        public SparkNodeOutputSlot() { }

        public override Type GetSlotType() {
            return typeof(T);
        }

        /// <summary>
        /// Once set, the override wins on every later GetValue call; nothing here clears
        /// overrideSet.
        /// </summary>
        public override void SetOverrideValue( SparkActionParams actionParams ) {
            value = actionParams.GetParam<T>( name );
            overrideSet = true;
        }

        public T GetValue() {
            T valueResult;
            if ( overrideSet ) { 
                valueResult = value;
            }
            else {
                // The parent must be a SparkNode<T> with the same T, or the cast throws.
                valueResult = ( (SparkNode<T>)parent ).GetValue();
            }
            generatedValue = valueResult;
            return valueResult;
        }
    }
}
