/*
 * A graph node stored as a Unity ScriptableObject. Its children are the parent nodes of the output
 * slots connected into its input slots, and enumerating a node yields those children. Lookups of
 * input slots by name go through a dictionary that is built on first use. The node also holds
 * editor state, its position and hide flags, and SetDisplayChildren pushes a hide flag down the
 * whole subtree. sensorData holds the blackboard that subclasses read while they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RalveZa.Spark.Utils;
using UnityEngine;


namespace RalveZa.Spark.Data {

    public abstract class SparkNode : ScriptableObject, IEnumerable<SparkNode> {

        public const float BIG_FLOAT = 5000;
        public Vector2 editorPosition;
        public bool hideInEditor;
        public bool hideChildren;

        public BaseSparkNodeOutputSlot outputSlot;
        public List<BaseSparkNodeInputSlot> inputSlots;
        /// <summary>
        /// Built from inputSlots on the first lookup by name. Nothing here clears or rebuilds it,
        /// so a slot added to inputSlots after the first lookup is not found by name.
        /// </summary>
        Dictionary<string, BaseSparkNodeInputSlot> slotMap;

        //CONSTRUCTORS -----------------
        public abstract SparkNodeOutputSlotSetup GenerateOutputSlot();
        protected SparkNode() { }

        //PROPERTIES ------------------
        public ISparkBlackboard sensorData {
            protected get;
            set;
        }

        /// <summary>
        /// Replaces inputSlots with an empty list and hides the asset in the hierarchy, so any
        /// earlier connections are dropped.
        /// </summary>
        public void Init( string formulaName ) {
            name = formulaName;
            hideFlags = HideFlags.HideInHierarchy;
            inputSlots = new List<BaseSparkNodeInputSlot>();
        }

        /// <summary>
        /// Every descendant gets hideInEditor set to newState and hideChildren cleared. This node's
        /// own hideChildren is true only when it has at least one child and newState is true.
        /// </summary>
        public void SetDisplayChildren( bool newState ) {
            int numberOfHiddenChildren = 0;
            foreach ( SparkNode child in this ) {
                ++numberOfHiddenChildren;
                SetDisplayChildren( newState, child );
            }
            hideChildren = numberOfHiddenChildren > 0 && newState;
        }

        void SetDisplayChildren( bool newState, SparkNode node ) {
            node.hideInEditor = newState;
            node.hideChildren = false;

            foreach ( SparkNode child in node ) {
                SetDisplayChildren( newState, child );
            }
        }

        public virtual List<SparkNodeInputSlotSetup> GenerateInputSlots() {
            return new List<SparkNodeInputSlotSetup>();
        }

        //INHERETENCE ---------------
        public bool HasChild( SparkNode nodeToCheck ) {
            foreach( SparkNode child in this ) {
                if ( child == nodeToCheck ) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Disconnects the child from the first input slot that holds its output slot; any other
        /// input slot still wired to the same child stays connected. If the child is not connected
        /// at all, this logs an error and returns false.
        /// </summary>
        public bool RemoveChild( SparkNode nodeToRemove ) {
            BaseSparkNodeInputSlot nodeInputSlotRemoveEntryFrom = null;
            foreach ( BaseSparkNodeInputSlot nodeInputSlot in inputSlots ) {
                if ( nodeInputSlot.outputSlotConnections.Contains( nodeToRemove.outputSlot ) ) {
                    nodeInputSlotRemoveEntryFrom = nodeInputSlot;
                    break;
                }
            }
            if ( nodeInputSlotRemoveEntryFrom != null ) {
                nodeInputSlotRemoveEntryFrom.outputSlotConnections.Remove( nodeToRemove.outputSlot );
                return true;
            } else {
                SparkLogger.Error( "'" + nodeToRemove.name + "' is not a child in this formula!" );
                return false;
            }
        }

        /// <summary>
        /// Same as above but takes the output slot directly and returns no result; when nothing
        /// matches it only logs an error.
        /// </summary>
        public void RemoveChild( BaseSparkNodeOutputSlot nodeToRemove ) {
            foreach ( BaseSparkNodeInputSlot nodeInputSlot in inputSlots ) {
                if ( nodeInputSlot.outputSlotConnections.Contains( nodeToRemove ) ) {
                    nodeInputSlot.outputSlotConnections.Remove( nodeToRemove );
                    return;
                }
            }
            SparkLogger.Error( "Could not find child " + nodeToRemove.parent.name + "(" + name + ")" );
        }

        /// <summary>
        /// Throws KeyNotFoundException if no slot has this name, and InvalidCastException if the
        /// slot is not a SparkNodeInputSlot&lt;T&gt;.
        /// </summary>
        protected List<T> GetInputSlotValues<T>( string slotName ) {
            if ( slotMap == null ) {
                slotMap = GenerateSlotMap();
            }
            return ( (SparkNodeInputSlot<T>)slotMap[slotName] ).GetValues();
        }

        protected T GetInputSlotValue<T>( string slotName ) {
            if ( slotMap == null ) {
                slotMap = GenerateSlotMap();
            }
            return ( (SparkNodeInputSlot<T>)slotMap[slotName] ).GetValue();
        }

        /// <summary>
        /// If two slots share a name, the later one in inputSlots replaces the earlier one in the
        /// map.
        /// </summary>
        Dictionary<string, BaseSparkNodeInputSlot> GenerateSlotMap() {
            Dictionary<string, BaseSparkNodeInputSlot> newSlotMap = new Dictionary<string, BaseSparkNodeInputSlot>();
            for ( int inputLayerI = 0; inputLayerI < inputSlots.Count; ++inputLayerI ) {
                BaseSparkNodeInputSlot inputSlot = inputSlots[inputLayerI];
                newSlotMap[inputSlot.name] = inputSlot;
            }
            return newSlotMap;
        }

        /// <summary>
        /// Yields the child of each connection in slot order. A child wired through two connections
        /// is yielded twice. Null connections are logged and skipped, and output slots without a
        /// parent are skipped without a log.
        /// </summary>
        public IEnumerator<SparkNode> GetEnumerator() {
            foreach ( BaseSparkNodeInputSlot inputslot in inputSlots ) {
                foreach ( BaseSparkNodeOutputSlot connectedOutputSlot in inputslot.outputSlotConnections ) {
                    if ( connectedOutputSlot == null ) {
                        SparkLogger.Error( "Broken, we have a null input slot in the ai spark graph!!" );
                    }
                    else if ( connectedOutputSlot.parent != null ) {
                        yield return connectedOutputSlot.parent;
                    }
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// Unlike the value getters, this returns null for an unknown name instead of throwing.
        /// </summary>
        public BaseSparkNodeInputSlot GetInputSlot( string inputName ) {
            if ( slotMap == null ) {
                slotMap = GenerateSlotMap();
            }
            if ( slotMap.ContainsKey( inputName ) ) {
                return slotMap[inputName];
            }
            return null;
        }

        /// <summary>
        /// Builds a fresh setup list on every call and matches the name exactly, returning null
        /// when no setup has that name.
        /// </summary>
        public SparkNodeInputSlotSetup GetInputSlotSetup( string inputName ) {
            List<SparkNodeInputSlotSetup> inputSlotSetups = this.GenerateInputSlots();
            foreach ( SparkNodeInputSlotSetup inputSlotSetup in inputSlotSetups ) {
                if ( inputSlotSetup.name.Equals( inputName ) ) {
                    return inputSlotSetup;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing by default; nodes that need blackboard data override it to register their
        /// requests.
        /// </summary>
        public virtual void AddSensorRequests( ISparkBlackboardDataCollectionRetriever sensorDataCollector ) { }

        /// <summary>
        /// The instance ID tells apart nodes that share a name.
        /// </summary>
        public override string ToString() {
            return String.Format( "{0}({1})", name, GetInstanceID() );
        }
    }
}
