/*
 * Stores a float score per tile and tracks the range of values written. Normalize uses that range
 * to rescale every stored score into 0 to 1. Reading a tile not yet stored inserts 0 for it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa.Spark.Data
{
	public class ScoredMap
	{
		public float smallestValue { get; private set; }
		public float largestValue { get; private set; }

		private Dictionary<TileModel, float> data;

		public float this[TileModel tile]
		{
			get 
			{
				if (!data.ContainsKey(tile))
				{
					data[tile] = 0.0f;
				}
				return data[tile]; 
			}
			set 
			{
				data[tile] = value;
				// Both extremes start at 0 and only widen, even when a value is later overwritten;
				// entries inserted by the getter do not touch them.
				if (value > largestValue)
				{
					largestValue = value;
				}
				if (value < smallestValue)
				{
					smallestValue = value;
				}
			}
		}

		public ScoredMap()
		{
			data = new Dictionary<TileModel, float>();
		}

		public ScoredMap(ScoredMap src)
		{
			data = new Dictionary<TileModel, float>(src.data);
			smallestValue = src.smallestValue;
			largestValue = src.largestValue;
		}

		public void CopyFrom(ScoredMap buffer)
		{
			data = new Dictionary<TileModel, float>(buffer.data);
			smallestValue = buffer.smallestValue;
			largestValue = buffer.largestValue;
		}

		public ScoredMap Normalize()
		{
			ScoredMap nMap = new ScoredMap();

			foreach (TileModel tile in data.Keys)
			{
				// For example, smallest 0, largest 80 and score 20 give 0.25.
				nMap[tile] = Mathf.InverseLerp(smallestValue, largestValue, data[tile]);
			}

			return nMap;
		}
	}
}
