/*
 * Holds an asset's action nodes, strategies and scored map generators, and injects dependencies
 * into them. PerformInjection stores the injector, and InjectScoredMapGenerator uses that stored
 * injector, so PerformInjection must run first. Actions are injected first: each node, then its
 * output slots, then its node graph from the root. Each scored map generator's collectors and
 * algorithm follow.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa.Spark.Data
{
	public class SparkAsset : ScriptableObject
	{
		public List<SparkActionNode> actionNodes = new List<SparkActionNode>();
		public List<SparkStrategy> strategies = new List<SparkStrategy>();
		public List<ScoredMapGenerator> scoredMaps = new List<ScoredMapGenerator>();

		private strange.extensions.injector.api.IInjector injector;

		public void PerformInjection(strange.extensions.injector.api.IInjector injector)
		{
			this.injector = injector;
			InjectActions();
			InjectScoredMaps();
		}

		private void InjectScoredMaps()
		{
			foreach (var scoredMap in scoredMaps)
			{
				InjectScoredMapGenerator(scoredMap);
			}
		}

		public void InjectScoredMapGenerator(ScoredMapGenerator scoredMapGenerator)
		{
			foreach (var dataCollector in scoredMapGenerator.dataCollectors)
			{
				injector.Inject(dataCollector);
			}

			if(scoredMapGenerator.scoredMapAlgorithm != null)
			{
				injector.Inject(scoredMapGenerator.scoredMapAlgorithm);
			}
			else
			{
				// A missing algorithm is only logged; GenerateScoredMap later returns an empty map
				// for that generator.
				Utils.SparkLogger.Error("Scored map '" + scoredMapGenerator.name + "' has no algorithm set!");
			}
		}

		private void InjectActions()
		{
			for (int i = 0; i < actionNodes.Count; i++)
			{
				var actionNode = actionNodes[i];
				injector.Inject(actionNode);

				for(int j = 0; j < actionNode.outputSlots.Count; j++)
				{
					var outputSlot = actionNode.outputSlots[j];
					injector.Inject(outputSlot);
				}
				InjectNode(actionNode.rootNode);

			}
		}

		/// <summary>
		/// Recurses without a visited set, so a node reachable along several links is injected once
		/// per link.
		/// </summary>
		private void InjectNode(SparkNode node)
		{
			if (node != null)
			{
				injector.Inject(node);

				for (int i = 0; i < node.inputSlots.Count; i++)
				{
					var inputSlot = node.inputSlots[i];
					foreach(var ouputSlot in inputSlot.outputSlotConnections)
					{
						InjectNode(ouputSlot.parent);
					}
				}
			}
		}
	}
}
