namespace RalveZa
{
	/// <summary>
	/// A warden takes single-target hits aimed at the living friendly units next to it.
	/// </summary>
	public class WardenComponentModel : ComponentModel
	{
		public WardenComponentModel(WardenComponentVO vo) : base(vo)
		{
		}

		/// <summary>
		/// True when a living unit of the same owner with a warden component stands next to the
		/// unit. A warden does not protect itself.
		/// </summary>
		public static bool IsUnitProtectedByWarden(UnitModel unit, MatchModel match, out UnitModel warden)
		{
			warden = null;
			if (unit.currentTile == null || unit.owner == null)
			{
				return false;
			}

			foreach (TileModel tile in match.map.grid.GetAdjacentTiles(unit.currentTile.position))
			{
				UnitModel neighbour = tile.unit;
				if (neighbour != null && neighbour != unit && neighbour.isAlive && neighbour.owner == unit.owner
				    && neighbour.GetComponent<WardenComponentModel>() != null)
				{
					warden = neighbour;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Turns the hit on the protected unit into a hit on this warden.
		/// </summary>
		public ComponentResult ApplyWardenProtection(UnitModel protectedUnit, AffectedTarget affectedTarget)
		{
			affectedTarget.originalTargetUnit = protectedUnit;
			affectedTarget.targetUnit = associatedUnit;
			return new WardenComponentResult { protectedUnit = protectedUnit, wardenUnit = associatedUnit };
		}
	}
}
