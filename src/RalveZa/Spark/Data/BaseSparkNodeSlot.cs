/*
 * Defines the two abstract slot kinds of a spark node. Input slots record the output slots wired
 * into them and report when no more may be added. Output slots can write an override value into
 * action params. Both are ScriptableObjects set up through Init, which stores the parent node and
 * name and hides the object from the hierarchy. Each subclass supplies the slot's value type.
 */
namespace RalveZa.Spark.Data {
	using System;
	using System.Collections.Generic;

	using RalveZa.Spark.Data;
	using RalveZa.Spark.Impl;

	using UnityEngine;

	public abstract class BaseSparkNodeInputSlot : ScriptableObject {
		public object generatedValue { get; protected set; }

		public List<BaseSparkNodeOutputSlot> outputSlotConnections;

		public SlotMultiplicityType multiplicity;

		public SparkNode parent;
		
		public abstract System.Type GetSlotType();

		/// <summary>
		/// An input slot with multiplicity ListOfValues never fills up, while any other
		/// multiplicity is full once one output is connected. Init must run first, because it
		/// creates the connection list.
		/// </summary>
		public bool isMaxed()
		{
			if( this.multiplicity == SlotMultiplicityType.ListOfValues )
			{
				return false;
			}
			if( this.outputSlotConnections.Count >= 1  )
			{
				return true;
			}
			return false;
		}
		
		public virtual BaseSparkNodeInputSlot Init( SparkNode parentNode, SparkNodeInputSlotSetup setup )
		{
			this.parent  = parentNode;
			this.name = setup.name;
			this.multiplicity = setup.multiplicty;
			this.outputSlotConnections = new List<BaseSparkNodeOutputSlot>();
			this.hideFlags = HideFlags.HideInHierarchy;
			return this;
		}

		public override string ToString()
		{
			return name + "(" + parent + ")";
		}
	}
	
	public abstract class BaseSparkNodeOutputSlot : ScriptableObject {
		public object generatedValue { get; protected set; }

		public SparkNode parent;
		public abstract System.Type GetSlotType();

		/// <summary>
		/// This sets a direct value that the slot has been generated from to the params. It should be overriden for each type.
		/// </summary>
		public abstract void SetOverrideValue( SparkActionParams actionParams );
		
		public BaseSparkNodeOutputSlot Init( SparkNode parentNode, SparkNodeOutputSlotSetup setup )
		{
			this.parent  = parentNode;
			this.name = setup.name;
			this.hideFlags = HideFlags.HideInHierarchy;
			return this;
		}
		public override string ToString()
		{
			return name + "(" + parent + ")";
		}
	}
}
