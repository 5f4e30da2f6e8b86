/*
 * Base for an AI action whose weight comes from a graph of Spark nodes. A subclass produces the
 * action params for the current blackboard. GenerateWeightedActions wraps each params set in a
 * pooled WeightedActionNode tied to this node. CalculateWeight later writes one params set into
 * the output slots and reads the float value of rootNode. SetSensorData and AddSensorRequests walk
 * the graph from rootNode to give every reachable node the blackboard and its data requests.
 * Output slots are found by name through a map built on first lookup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.injector.api;
using strange.extensions.pool.api;
using RalveZa.Spark.Impl;
using RalveZa.Spark.Utils;

namespace RalveZa.Spark.Data
{
	public abstract class SparkActionNode : ScriptableObject
	{
		[Inject(BattleCoreInjections.NamedInjections.InjectionBinder)]
		public ICrossContextInjectionBinder injectionBinder { get; set; }

		[Inject]
		public IPool<WeightedActionNode> actionPool { get; set; }

		[Inject]
		public IPool<SparkActionParams> actionParamPool { get; set; }

		/// <summary>
		/// Root of the graph whose value is this action's weight; CalculateWeight requires it to be
		/// a SparkNode&lt;float&gt;.
		/// </summary>
		public SparkNode rootNode;
		public List<SparkNode> unlinkedNodes;
		/// <summary>
		/// Slots that expose action params to the graph; CalculateWeight primes each one with the
		/// current params before evaluating.
		/// </summary>
		public List<BaseSparkNodeOutputSlot> outputSlots;

		protected ISparkBlackboard sensorData;

		private Dictionary<string, BaseSparkNodeOutputSlot> slotMap;
		/// <summary>
		/// Reused across calls to GenerateWeightedActions and cleared at the start of each.
		/// </summary>
		private List<SparkActionParams> actionsParamCollection;

		public abstract List<IPlayerCommand> GeneratePlayerCommands(SparkActionParams actionParams);
		protected abstract bool GenerateActionParamsCollection(List<SparkActionParams> actionParamsCollection, ISparkBlackboard sparkBlackboard);
		protected abstract List<ISparkActionNodeOutputSlotSetup> GenerateActionParamSlots();

		protected SparkActionNode ()
		{
		}

		/// <summary>
		/// Replaces unlinkedNodes and outputSlots with empty lists, discarding any existing
		/// entries.
		/// </summary>
		public void Init ( string actionName ) {
			this.name = actionName;
			hideFlags = HideFlags.HideInHierarchy;
			unlinkedNodes = new List<SparkNode> ();
			outputSlots = new List<BaseSparkNodeOutputSlot> ();
		}

		public bool GenerateWeightedActions(IWeightedActionCollection weightedActionCollection, ISparkBlackboard sensorBlackboard)
		{
			if (actionsParamCollection == null)
			{
				actionsParamCollection = new List<SparkActionParams>();
			}
			actionsParamCollection.Clear();
			// The subclass's flag is returned as is; any params it added still become weighted
			// actions even when it returns false.
			var valid = GenerateActionParamsCollection(actionsParamCollection, sensorBlackboard);
			for (int i = 0; i < actionsParamCollection.Count; i++)
			{
				var actionParam = actionsParamCollection[i];
				// Pooled instances are re-initialised with this params set and this node before
				// joining the collection.
				WeightedActionNode weightedAction = actionPool.GetInstance();
				weightedAction.Init(actionParam, this);
				weightedActionCollection.Add ( weightedAction );
			}

			return valid;
		}

		protected T CreateCommand<T>() where T : IPlayerCommand, new()
		{
			// Each new command goes through the cross-context injector, so its injected members
			// are filled before use.
			return (T)injectionBinder.injector.Inject(new T());
		}

		protected SparkActionParams CreateActionParam()
		{
			return actionParamPool.GetInstance();
		}

		public float CalculateWeight(SparkActionParams actionParams)
		{
			for (int i = 0; i < outputSlots.Count; i++)
			{
				var slot = outputSlots[i];
				slot.SetOverrideValue(actionParams);
			}

			return ((SparkNode<float>)rootNode).GetValue();
		}

		public List<SparkNodeOutputSlotSetup> GenerateOutputSlots()
		{
			var slots = GenerateActionParamSlots();
			List<SparkNodeOutputSlotSetup> setups = new List<SparkNodeOutputSlotSetup>();

			for (int i = 0; i < slots.Count; i++)
			{
				var slot = slots[i];
				setups.Add(slot.GetOutputSlot());
			}
			return setups;
		}

		public BaseSparkNodeOutputSlot GetOutputSlot(string outputName)
		{
			if (slotMap == null)
			{
				// Built once on first lookup, so slots added to outputSlots later are not found
				// here; with duplicate names, the last slot wins.
				slotMap = GenerateSlotMap();
			}

			if (slotMap.ContainsKey(outputName))
			{
				return slotMap[outputName];
			}
			return null;
		}

		public List<BaseSparkNodeOutputSlot> GetAllOutputSlotsByName(string outputName)
		{
			if (slotMap == null)
			{
				slotMap = GenerateSlotMap();
			}

			// Scans outputSlots directly, so every slot with that name is returned, not just one.
			return outputSlots.Where(os => os.name == outputName).ToList();
		}

		private Dictionary<string, BaseSparkNodeOutputSlot> GenerateSlotMap()
		{
			Dictionary<string, BaseSparkNodeOutputSlot> map = new Dictionary<string, BaseSparkNodeOutputSlot>();
			for(int i = 0; i < outputSlots.Count; i++)
			{
				var outputSlot = outputSlots[i];
				map[outputSlot.name] = outputSlot;
			}
			return map;
		}

		public SparkNodeOutputSlotSetup GetOutputSlotSetup(string outputName)
		{
			// Setups are rebuilt from the subclass on every call; returns null when no name
			// matches.
			var outputSlots = GenerateOutputSlots();
			for (int i = 0; i < outputSlots.Count; i++)
			{
				var slot = outputSlots[i];
				if (slot.name.Equals(outputName))
				{
					return slot;
				}
			}
			return null;
		}

		public void SetSensorData(ISparkBlackboard sensorData)
		{
			this.sensorData = sensorData;
			SetSensorData(rootNode, sensorData);
		}

		/// <summary>
		/// Depth-first walk to every node feeding an input slot. There is no visited set, so a node
		/// reachable along two links is visited twice, and the links must not form a cycle.
		/// </summary>
		private void SetSensorData(SparkNode node, ISparkBlackboard sensorData)
		{
			if (node != null)
			{
				node.sensorData = sensorData;

				for (int i = 0; i < node.inputSlots.Count; i++)
				{
					var inputSlot = node.inputSlots[i];
					for(int j = 0; j < inputSlot.outputSlotConnections.Count; j++)
					{
						var outputSlot = inputSlot.outputSlotConnections[j];
						SetSensorData(outputSlot.parent, sensorData);
					}
				}
			}
		}

		public virtual void AddSensorRequests(ISparkBlackboardDataCollectionRetriever sensorDataCollector)
		{
			AddSensorRequests(rootNode, sensorDataCollector);
		}

		/// <summary>
		/// Same walk as SetSensorData, letting each reachable node register its own requests.
		/// </summary>
		private void AddSensorRequests(SparkNode node, ISparkBlackboardDataCollectionRetriever sensorDataCollector)
		{
			if (node != null)
			{
				node.AddSensorRequests(sensorDataCollector);

				for (int i = 0; i < node.inputSlots.Count; i++)
				{
					var inputSlot = node.inputSlots[i];
					for(int j = 0; j < inputSlot.outputSlotConnections.Count; j++)
					{
						var outputSlot = inputSlot.outputSlotConnections[j];
						AddSensorRequests(outputSlot.parent, sensorDataCollector);
					}
				}
			}
		}

		public override string ToString()
		{
			return this.name;
		}

		public virtual string ToString(SparkActionParams associatedActionParams)
		{
			return this.name;
		}
	}
}
