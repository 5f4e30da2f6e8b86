namespace RalveZa
{
	/// <summary>
	/// Enum key of each ComponentType; ComponentConverter switches on it to pick the VO class.
	/// </summary>
	public enum ComponentTypeValue
	{
		ARMOR,
		ATTACK,
		HEALTH,
		LOAD,
		UNLOAD,
		LOOT,
		MOVEMENT,
		UNIT,
		DEPLOY,
		BUILDING,
		FUNDS_GENERATOR,
		EMOTE,
		SP_LASER,
		SP_TELEPORT,
		SP_GLOBAL_AFFECT,
		SP_BOMB,
		SP_INSPIRE,
		HUNTER,
		FRENZY,
		DISPLACEMENT,
		DAMAGE_MODIFIER_HANDLER,
		DAMAGE_MODIFIER_AURA,
		DAMAGE_MODIFIER,
		EFFECT,
		UNIT_DEPLOY,
		SPAWN_ON_DEATH,
		SPAWN_ON_KILL,
		WARDEN,
		NEUROSPECIAL
	}
}
