/*
 * Enumerates named keys for selection, tile highlight, brick and laser effect injections.
 */
namespace RalveZa
{
	public enum NamedInjection
	{
		ENTITY_SELECTION_CONTROLLER,
		TILE_HIGHLIGHTS_VIEW,
		AURA_TILE_HIGHLIGHTS_VIEW,
		TILE_SELECTION_VIEW,
		BRICK_VIEW,
		HQ_LASER_EFFECT_VIEW
	}
}
