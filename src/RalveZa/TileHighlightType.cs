/*
 * Highlight styles a tile can show, from None through attack, move, load, heal and tutorial
 * variants.
 */
namespace RalveZa
{

	public enum TileHighlightType
	{
		None,
		Attack,
		AttackBuilding,
		AttackSenso,
		AttackAOE,
		AttackRange,
		AttackCharge,
		Move,
		MoveEntrenched,
		MoveCharge,
		Unload,
		Forest,
		Load,
		Teleport,
		Highlight,
		TapHere,
		HighlightBuilding,
		HighlightTutorial,
		Confirm,
		HighlightAttack,
		EnemyTap,
		LocalPlayerTap,
		Heal,
		ElevateTile
	}

}
