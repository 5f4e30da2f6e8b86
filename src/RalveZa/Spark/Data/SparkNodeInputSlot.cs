/*
 * Typed input slot whose value comes from the output slots connected to it. When nothing is
 * connected, the local value field is used instead.
 */
using System;
using System.Collections.Generic;
using RalveZa.Spark.Utils;

namespace RalveZa.Spark.Data {

    public class SparkNodeInputSlot<T> : BaseSparkNodeInputSlot {
        public T value; //used to override outputsocket connection

        public SparkNodeInputSlot() {
        }

        /// <summary>
        /// The local value is reset to default(T) on every Init, so any earlier manual value is
        /// lost.
        /// </summary>
        public override BaseSparkNodeInputSlot Init( SparkNode parentNode, SparkNodeInputSlotSetup setup ) {
            value = default( T );
            return base.Init( parentNode, setup );
        }

        /// <summary>
        /// A connection past the multiplicity limit is not added; an error is logged instead.
        /// </summary>
        public void AddNode( BaseSparkNodeOutputSlot nodeToAdd ) {
            if ( !isMaxed() ) {
                outputSlotConnections.Add( nodeToAdd );
            }
            else {
                SparkLogger.Error( "Cannot add another node. Max is " + multiplicity );
            }
        }

        /// <summary>
        /// Gives one value per connection, in order. With no connections it returns an empty list
        /// and does not fall back to the local value field.
        /// </summary>
        public List<T> GetValues() {
            List<T> resultList = new List<T>();
            for ( int connectionIndex = 0; connectionIndex < outputSlotConnections.Count; ++connectionIndex ) {
                resultList.Add( GetValue( connectionIndex ) );
            }
            return resultList;
        }

        /// <summary>
        /// With several connections only the first is read. The result is also stored in
        /// generatedValue.
        /// </summary>
        public T GetValue() {
            T result;
            if ( outputSlotConnections.Count == 0 ) {
                result = value;
            }
            else 
                result = GetValue( 0 );
            
            generatedValue = result;
            return result;
        }

        /// <summary>
        /// Throws InvalidCastException if the connected output slot has a different type argument.
        /// </summary>
        protected T GetValue( int index ) {
            BaseSparkNodeOutputSlot nodeOutputSlot = outputSlotConnections[index];
            return ( (SparkNodeOutputSlot<T>)nodeOutputSlot ).GetValue();
        }

        public override Type GetSlotType() {
            return typeof( T );
        }
    }
}
