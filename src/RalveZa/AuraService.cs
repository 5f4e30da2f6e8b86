using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// This is a rudimentary Aura "system", which is basically a service that can know about the existence of certain
	/// types of buildings next to specific units. It allows units to "get" a set of specific aura units.
	/// It doesn't actually cause the unit to DO anything per se, but it allows for things to be configured or modified
	/// in other systems.
	/// </summary>
	public class AuraService : IAuraService
	{

		/// <summary>
		/// Static instance of the AuraService
		/// </summary>
		public static AuraService Instance = null;

		MatchModel              currentMatch;
		HashSet<IAuraGenerator> auraGenerators = new HashSet<IAuraGenerator>();

		public AuraService()
		{
			
		}

		/// <summary>
		/// Inits the service with the current <see cref="MatchModel"/>
		/// </summary>
		/// <param name="match"></param>
		public void Init(MatchModel match)
		{
			currentMatch = match;
			// The most recent Init overwrites the static Instance.
			Instance     = this;
        }

		/// <summary>
		/// Adds an aura generator to the known list.
		/// </summary>
		/// <param name="auraGenerator"></param>
		public void RegistrateAuraGenerator(IAuraGenerator auraGenerator)
		{
			auraGenerators.Add(auraGenerator);
		}

		/// <summary>
		/// Removes an aura generator from the known list.
		/// </summary>
		/// <param name="auraGenerator"></param>
		public void UnRegistrateAuraGenerator(IAuraGenerator auraGenerator)
		{
			auraGenerators.Remove(auraGenerator);
		}

		/// <summary>
		/// <inheritdoc cref="IAuraService"/>
		/// </summary>
		/// <returns></returns>
		public HashSet<IAuraGenerator> GetAuraGeneratorsAll()
		{
			return InternalGetAuraGenerators(null, null);
		}

		/// <summary>
		/// <inheritdoc cref="IAuraService"/>
		/// </summary>
		/// <param name="owner"></param>
		/// <returns></returns>
		public HashSet<IAuraGenerator> GetAuraGeneratorsAllForOwner(PlayerStateModel owner)
		{
			if (owner == null)
			{
				BattleCoreLogger.Error("GetAuraGeneratorsActiveAtPosForOwner: Invalid input: owner: <null>");
				return new HashSet<IAuraGenerator>();
			}

			return InternalGetAuraGenerators(null, owner);
		}

		/// <summary>
		/// Gets all aura generators _in_ a specific position
		/// </summary>
		/// <param name="center"></param>
		/// <returns></returns>
		public HashSet<IAuraGenerator> GetAuraGeneratorsActiveAtPos(TileModel center)
		{
			if (center == null)
			{
				BattleCoreLogger.Error("GetAuraGeneratorsActiveAtPosForOwner: Invalid input: center: <null>");
				return new HashSet<IAuraGenerator>();
			}

			return InternalGetAuraGenerators(center, null);
		}

		/// <summary>
		/// Gets all aura generators _in_ a specific position, for a specific owner
		/// </summary>
		/// <param name="center"></param>
		/// <param name="owner"></param>
		/// <returns></returns>
		public HashSet<IAuraGenerator> GetAuraGeneratorsActiveAtPosForOwner(TileModel center, PlayerStateModel owner)
		{
			if (center == null || owner == null)
			{
				BattleCoreLogger.Error($"GetAuraGeneratorsActiveAtPosForOwner: Invalid input: center: {(center == null ? "<null>" : center.ToString())} : owner: {(owner == null ? "<null>" : owner.ToString())}");
				return new HashSet<IAuraGenerator>();
			}

			return InternalGetAuraGenerators(center, owner);
		}

		/// <summary>
		/// A null center or a null owner means "do not filter" on that criterion. A generator is
		/// kept when the grid distance to its tile is no more than its longest range, so range 0
		/// matches only its own tile.
		/// </summary>
		HashSet<IAuraGenerator> InternalGetAuraGenerators(TileModel center, PlayerStateModel owner)
		{
			HashSet<IAuraGenerator> result = new HashSet<IAuraGenerator>();

			foreach (var auraGen in auraGenerators)
			{
				if (owner != null)
				{
					// This compares references, not ids.
					if (auraGen.GetOwner() != owner)
					{
						continue;
					}
				}

				if (center != null)
				{
					if (Point2.GridDistance(center.position, auraGen.GetCurrentTile().position) > auraGen.GetLongestRange())
					{
						continue;
					}
				}

				result.Add(auraGen);
			}

			return result;
		}
	}
}
